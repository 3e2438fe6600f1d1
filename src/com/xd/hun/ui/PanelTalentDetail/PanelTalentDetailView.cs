/*
 * Looks up the talent detail panel's widgets by child name: the close, start and speed-up buttons,
 * the talent image and name, the current and next-level descriptions, the full-level text, and the
 * user-level, gold and prerequisite texts with their labels. PanelTalentDetail fills in the values
 * and toggles whole rows on whether a next level exists.
 */
using UnityEngine;
using UnityEngine.Events;
using com.xd.uicore.List;
using UnityEngine.UI;
using Assets.Scripts.model.itemobjs;
using com.xd.uicore;
using LitJson;

namespace com.xd.hun.ui.PanelTalentDetail
{
    public class PanelTalentDetailView
    {
    
        public Button ButtonClose;
        public Image ImageTalent;
        public Text TextName;
        public Text TextDesc;
        public Button ButtonStart;
        public Button ButtonSpeedUp;
        public Text TextFullLv;
        public Text TextUserLv;
        public Text TextUserLvLabel;
        public Text TextGold;
        public Text TextGoldLabel;
        public Text TextPreTalentLabel;
        public Text TextPreTalent;
        public Text TextDescNextLv;
        /// <summary>
        /// Runs once, guarded by PanelTalentDetail's null check on its view, before any field is
        /// read.
        /// </summary>
        public void initComponent(Transform transform,ViewBase view)
		{
			ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
			
			
			ImageTalent = transform.Find("ImageTalent").GetComponent<Image>();
			
		
			
			TextName = transform.Find("TextName").GetComponent<Text>();
			
		
			
			TextDesc = transform.Find("TextDesc").GetComponent<Text>();
			
		
			ButtonStart = transform.Find("ButtonStart").GetComponent<Button>();
			
			
			// This button also contains the TextTimeLeft child, which PanelTalentDetail looks up
			// separately.
			ButtonSpeedUp = transform.Find("ButtonSpeedUp").GetComponent<Button>();
			
			
			TextFullLv = transform.Find("TextFullLv").GetComponent<Text>();
			
		
			
			TextUserLv = transform.Find("TextUserLv").GetComponent<Text>();
			
		
			
			TextUserLvLabel = transform.Find("TextUserLvLabel").GetComponent<Text>();
			
		
			
			TextGold = transform.Find("TextGold").GetComponent<Text>();
			
		
			
			TextGoldLabel = transform.Find("TextGoldLabel").GetComponent<Text>();
			
		
			
			TextPreTalentLabel = transform.Find("TextPreTalentLabel").GetComponent<Text>();
			
		
			
			TextPreTalent = transform.Find("TextPreTalent").GetComponent<Text>();
			
		
			
			TextDescNextLv = transform.Find("TextDescNextLv").GetComponent<Text>();
			
		
		}
    }
}
