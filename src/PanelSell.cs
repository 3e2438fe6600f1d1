/*
 * Lists the player's idle armors grouped by grade, one row per grade that has any, each with a
 * sell button, and keeps five grade toggles in step with the armor model's auto-sell settings.
 * initComponent must run first. It finds the child widgets, builds the row list and subscribes to
 * the goods-count and lock-state events, so any change rebuilds the rows through refresh and
 * getArmorList. Only then does it wire the toggles. Selling from a row goes straight to the user
 * model; the panel itself only hides on close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using old;

public class PanelSell : MonoBehaviour
{
	private Button ButtonClose;
	private Toggle ToggleGrade1;
	private Toggle ToggleGrade2;
	private Toggle ToggleGrade3;
	private Toggle ToggleGrade4;
	private Toggle ToggleGrade5;

	/// <summary>
	/// Row list pairing the nested row view with its data type; setData hands each SellArmors entry
	/// to one ItemSellingArmor row.
	/// </summary>
	private FixedList<ItemSellingArmor,SellArmors> armorItemList = new FixedList<ItemSellingArmor,SellArmors>();

	public void initComponent()
	{
		ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
		ToggleGrade1= transform.Find("ToggleGrade1").GetComponent<Toggle>();
		ToggleGrade2= transform.Find("ToggleGrade2").GetComponent<Toggle>();
		ToggleGrade3= transform.Find("ToggleGrade3").GetComponent<Toggle>();
		ToggleGrade4= transform.Find("ToggleGrade4").GetComponent<Toggle>();
		ToggleGrade5= transform.Find("ToggleGrade5").GetComponent<Toggle>();

		ButtonClose.onClick.AddListener(()=>{
			onButtonCloseClick();
		});
		armorItemList.createList(transform,"ItemSellingArmor",true);

		// Both events lead to the same full rebuild, so a sale or a lock change made elsewhere
		// updates the counts shown here.
		EventsMgr.instance.AttachEvent(GameEvents.GOOD_NUM_CHANGE, onGoodChange);
		EventsMgr.instance.AttachEvent(GameEvents.ARMOR_LOCKSTATE_CHANGE, onGoodChange);
		refresh();
		refreshAutoSellGrade();

		// Listeners are added after refreshAutoSellGrade, so loading the saved states into isOn
		// does not echo back into setAutoSellGrade.
		ToggleGrade1.onValueChanged.AddListener((value)=>{
			OnToggleClick(1,value);
		});
		ToggleGrade2.onValueChanged.AddListener((value)=>{
			OnToggleClick(2,value);
		});
		ToggleGrade3.onValueChanged.AddListener((value)=>{
			OnToggleClick(3,value);
		});
		ToggleGrade4.onValueChanged.AddListener((value)=>{
			OnToggleClick(4,value);
		});
		ToggleGrade5.onValueChanged.AddListener((value)=>{
			OnToggleClick(5,value);
		});
	}
	/// <summary>
	/// The toggle index equals the grade number, and both the on and the off states are written to
	/// the model.
	/// </summary>
	private void OnToggleClick(int grade, bool value)
	{
		GameManager.instance.armorModel.setAutoSellGrade(grade,value);
	}
	private void refreshAutoSellGrade(){
		ToggleGrade1.isOn = GameManager.instance.armorModel.isAutoSellArmorGrade(1);
		ToggleGrade2.isOn = GameManager.instance.armorModel.isAutoSellArmorGrade(2);
		ToggleGrade3.isOn = GameManager.instance.armorModel.isAutoSellArmorGrade(3);
		ToggleGrade4.isOn = GameManager.instance.armorModel.isAutoSellArmorGrade(4);
		ToggleGrade5.isOn = GameManager.instance.armorModel.isAutoSellArmorGrade(5);
	}
	
	private void onGoodChange(object data)
	{
		refresh();
	}

	private void onButtonCloseClick()
	{
		this.gameObject.SetActive(false);
	}
	private void refresh()
	{
		armorItemList.setData(getArmorList());
	}
	/// <summary>
	/// Walks grades 1 through the configured grade count inclusive and keeps only grades with idle
	/// armors. For example, with five grades and idle counts 0,3,0,0,1 the list is [grade 2 x3,
	/// grade 5 x1]. When nothing is idle an empty list is returned.
	/// </summary>
	private List<SellArmors> getArmorList()
	{
		List<SellArmors> list = new List<SellArmors>();
		int gNum = GameManager.instance.cfgManager.getArmorGradeNum;
		SellArmors model = null;
		for(int i = 1; i <= gNum; i++){
			int num = GameManager.instance.userModel.getIdleArmorsNumByGrade(i);
			if(num > 0){
				model = new SellArmors();
				model.grade = i;
				model.num = num;
				list.Add(model);
			}
		}
		return list;
	}

	void Start()
	{
	}

	void Update()
	{
	}

	class SellArmors{
		public int grade;
		public int num;
	}
	/// <summary>
	/// Row view for one grade: shows the grade's configured name, the count and the grade colour,
	/// and sells that grade's idle armors on click.
	/// </summary>
	class ItemSellingArmor : ItemBase
	{
		private Text TextName;
		private Button ButtonSell;

		private SellArmors itemArmor;

		public override void initComponent()
		{
			TextName = transform.Find("TextName").GetComponent<Text>();
			ButtonSell = transform.Find("ButtonSell").GetComponent<Button>();

			ButtonSell.onClick.AddListener(()=>{
				onButtonSellClick();
			});
		}

		private void onButtonSellClick()
		{
			// Sells by grade rather than by count, so the number shown is only what the row last
			// received from setData.
			GameManager.instance.userModel.sellIdleArmorsByGrade(itemArmor.grade);
		}

		public override void setData(object data)
		{
			// A null entry leaves the row's previous data and text unchanged.
			if(data == null){
				return;
			}
			itemArmor = data as SellArmors;
			CfgManager.CfgArmorGrade cfg = GameManager.instance.cfgManager.getArmorGrade(itemArmor.grade);
			TextName.text = GameManager.instance.cfgManager.getArmorGrade(itemArmor.grade).name + " X " + itemArmor.num;
			TextName.color = cfg.unityColor;
		}
	}

}
