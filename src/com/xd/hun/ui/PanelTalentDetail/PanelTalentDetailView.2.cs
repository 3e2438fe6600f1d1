/*
 * Holds the talent detail panel's widgets and binds them in initComponent. Each field is filled by
 * finding the child of that exact name under the given transform and taking its Button, Image or
 * Text component. The view argument is not used here, and nothing else in this class reads or
 * writes the fields.
 */
using UnityEngine;
using UnityEngine.UI;
using com.xd.uicore;

namespace com.xd.hun.ui.PanelTalentDetail{
	/**
	 * 天赋详情UI
	 */ 
	public class PanelTalentDetailView{
		public PanelTalentDetailView(){

		}
		public Button ButtonClose;
		public Image ImageTalent;
		public Text TextName;
		public Text TextDesc;
		public Text TextFullLv;
		public Text TextDescNextLv;
		public Text TextUserLv;
		public Text TextPreTalent;
		public Text TextGold;
		public Text TextUserLvLabel;
		public Text TextPreTalentLabel;
		public Text TextGoldLabel;
		public Button ButtonStart;
		public Button ButtonSpeedUp;
		/// <summary>
		/// Call once before reading any field, because they stay null until then. Find with a plain
		/// name searches only direct children, so each widget must sit one level below transform.
		/// </summary>
		public void initComponent(Transform transform,ViewBase view){
			ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
			ImageTalent = transform.Find("ImageTalent").GetComponent<Image>();
			TextName = transform.Find("TextName").GetComponent<Text>();
			TextDesc = transform.Find("TextDesc").GetComponent<Text>();
			TextFullLv = transform.Find("TextFullLv").GetComponent<Text>();
			TextDescNextLv = transform.Find("TextDescNextLv").GetComponent<Text>();
			TextUserLv = transform.Find("TextUserLv").GetComponent<Text>();
			TextPreTalent = transform.Find("TextPreTalent").GetComponent<Text>();
			TextGold = transform.Find("TextGold").GetComponent<Text>();
			TextUserLvLabel = transform.Find("TextUserLvLabel").GetComponent<Text>();
			TextPreTalentLabel = transform.Find("TextPreTalentLabel").GetComponent<Text>();
			TextGoldLabel = transform.Find("TextGoldLabel").GetComponent<Text>();
			ButtonStart = transform.Find("ButtonStart").GetComponent<Button>();
			ButtonSpeedUp = transform.Find("ButtonSpeedUp").GetComponent<Button>();

		}

	}
}
