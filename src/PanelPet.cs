/*
 * Shows one configured pet at a time from the config pet list, with its owned state, stars,
 * fragment progress and the buy, deploy, recall and upgrade controls. initComponent must run
 * first: it stores the singleton, finds the child widgets, wires the clicks, builds the two
 * attribute lists and sets curPageIdx to 0, which loads a pet and draws the panel. The click
 * handlers only forward to userModel and do not redraw; refresh runs again when GOOD_NUM_CHANGE or
 * USER_PET_CHANGE fires. ItemAdditionAttri reads PanelPet.instance.curCfgPet, so it relies on the
 * singleton set here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using old;

public class PanelPet : MonoBehaviour 
{

	/// <summary>
	/// Assigned only in initComponent, so instance stays null until that call.
	/// </summary>
	static PanelPet _instance = null;

	public static PanelPet instance 
	{
		get 
		{
			return _instance;
		}
	}	
	
	private Button ButtonClose;
	private Button ButtonBuy;
	private Button ButtonPos1;
	private Button ButtonPos2;
	private Button ButtonPos1Down;
	private Button ButtonPos2Down;

	private Image ImageBgProgress;//进度
	private Image ImageBgStarProgress;

	private Image ImageStar5;
	private Image ImageStar4;
	private Image ImageStar3;
	private Image ImageStar2;
	private Image ImageStar1;

	private Button ButtonPre;
	private Button ButtonNext;
	private Button ButtonUpgrade;

	private Image ImageCard;
	private Text TextState;
	
	private Text TextDamage;
	private Text TextProgress;//进度

	//未获得
	private Image ImageMoney;
	private Text TextGetCondition;//获得条件
	private Text TextMoney;//价格
	
	private Text TextName;
	
	/// <summary>
	/// Ordered from one star to five, so index i is lit when i + 1 is at most the star count.
	/// </summary>
	private List<Image> starList = new List<Image>();

	/// <summary>
	/// Rows are filled from the current pet's addtionList and specailList on every refresh.
	/// </summary>
	private FixedList<ItemAdditionAttri, string> addtionAttriList;
	private FixedList<ItemSpecailAttri, string> specailAttriList;

	/// <summary>
	/// Index into cfgManager.petList; _curCfgPet is the entry at that index.
	/// </summary>
	private int _curPageIdx;
	private CfgManager.CfgPet _curCfgPet;

	/// <summary>
	/// Each widget is found by its exact child name; a missing child makes GetComponent on the null
	/// Transform throw, so child names in the prefab must match these strings.
	/// </summary>
	public void initComponent()
	{
		_instance = this;
		this.ButtonClose= this.transform.Find("ButtonClose").GetComponent<Button>();
		this.ButtonBuy= this.transform.Find("ButtonBuy").GetComponent<Button>();
		this.ButtonPos1= this.transform.Find("ButtonPos1").GetComponent<Button>();
		this.ButtonPos2= this.transform.Find("ButtonPos2").GetComponent<Button>();
		this.ButtonPos1Down= this.transform.Find("ButtonPos1Down").GetComponent<Button>();
		this.ButtonPos2Down= this.transform.Find("ButtonPos2Down").GetComponent<Button>();
		this.ButtonUpgrade= this.transform.Find("ButtonUpgrade").GetComponent<Button>();

		this.ImageBgProgress= this.transform.Find("ImageBgProgress").GetComponent<Image>();
		this.ImageBgStarProgress= this.transform.Find("ImageBgStarProgress").GetComponent<Image>();

		this.ImageStar5= this.transform.Find("ImageStar5").GetComponent<Image>();
		this.ImageStar4= this.transform.Find("ImageStar4").GetComponent<Image>();
		this.ImageStar3= this.transform.Find("ImageStar3").GetComponent<Image>();
		this.ImageStar2= this.transform.Find("ImageStar2").GetComponent<Image>();
		this.ImageStar1= this.transform.Find("ImageStar1").GetComponent<Image>();

		this.ButtonPre= this.transform.Find("ButtonPre").GetComponent<Button>();
		this.ButtonNext= this.transform.Find("ButtonNext").GetComponent<Button>();

		this.ImageCard= this.transform.Find("ImageCard").GetComponent<Image>();
		this.TextState= this.transform.Find("TextState").GetComponent<Text>();
	
		this.TextDamage= this.transform.Find("TextDamage").GetComponent<Text>();
		this.TextProgress= this.transform.Find("TextProgress").GetComponent<Text>();

		//未获得
		this.ImageMoney= this.transform.Find("ImageMoney").GetComponent<Image>();
		this.TextGetCondition= this.transform.Find("TextGetCondition").GetComponent<Text>();//获得条件
		this.TextMoney= this.transform.Find("TextMoney").GetComponent<Text>();

		this.TextName = this.transform.Find ("TextName").GetComponent<Text> ();

		this.ButtonClose.onClick.AddListener (()=>{onButtonCloseClick();});
		this.ButtonBuy.onClick.AddListener (()=>{onButtonBuyClick();});
		this.ButtonPos1.onClick.AddListener (()=>{onButtonPos1Click();});
		this.ButtonPos2.onClick.AddListener (()=>{onButtonPos2Click();});
		this.ButtonPos1Down.onClick.AddListener (()=>{onButtonPos1DownClick();});
		this.ButtonPos2Down.onClick.AddListener (()=>{onButtonPos2DownClick();});
		this.ButtonPre.onClick.AddListener (()=>{onButtonPreClick();});
		this.ButtonNext.onClick.AddListener (()=>{onButtonNextClick();});
		this.ButtonUpgrade.onClick.AddListener (()=>{onButtonUpgradeClick();});

		this.addtionAttriList = new FixedList<ItemAdditionAttri, string>();
		this.addtionAttriList.createList(this.transform, "ItemAdditionAttri", true);

		this.specailAttriList = new FixedList<ItemSpecailAttri, string>();
		this.specailAttriList.createList(this.transform, "ItemSpecailAttri", true);

		starList.Add(ImageStar1);
		starList.Add(ImageStar2);
		starList.Add(ImageStar3);
		starList.Add(ImageStar4);
		starList.Add(ImageStar5);

		// Both handlers ignore the event data and redraw the whole panel for the current pet.
		EventsMgr.instance.AttachEvent(GameEvents.GOOD_NUM_CHANGE, onGoodNumChange);
		EventsMgr.instance.AttachEvent(GameEvents.USER_PET_CHANGE, onPetChange);

		// Setting the property rather than the field runs the setter, which loads the first pet
		// and calls refresh.
		this.curPageIdx = 0;
	}

	private void onGoodNumChange(object data)
	{
		refresh();
	}

	private void onPetChange(object data)
	{
		refresh();
	}

	/// <summary>
	/// The setter keeps paging in range through the buttons: Pre is enabled only above 0 and Next
	/// only below the last index. For example, with 3 pets, index 2 disables Next. It then loads
	/// that config entry, whose setter redraws.
	/// </summary>
	public int curPageIdx
	{
		get
		{
			return this._curPageIdx;
		}
		set
		{
			this._curPageIdx = value;
			this.ButtonPre.interactable = this._curPageIdx > 0;
			this.ButtonNext.interactable = this._curPageIdx < GameManager.instance.cfgManager.petList.Count - 1;
			this.curCfgPet = GameManager.instance.cfgManager.petList[this._curPageIdx];
		}
	}

	/// <summary>
	/// The setter always calls refresh, even when the same pet is assigned again.
	/// </summary>
	public CfgManager.CfgPet curCfgPet
	{
		get
		{
			return _curCfgPet;
		}
		set
		{
			_curCfgPet = value;
			refresh();
		}
	}

	/// <summary>
	/// A null SysPet means the pet is not owned. Upgrade and both recall buttons are hidden first
	/// and turned back on only in the cases that need them, so nothing from the previously shown
	/// pet stays visible.
	/// </summary>
	private void refresh()
	{
		UserModel.SysPet sysPet = GameManager.instance.userModel.getPet(curCfgPet.id);
		
		// Progress widgets appear only for an owned pet that is not at full stars.
		this.ImageBgStarProgress.gameObject.SetActive(sysPet != null && !sysPet.isStarFull);
		this.ImageBgProgress.gameObject.SetActive(sysPet != null && !sysPet.isStarFull);
		this.TextProgress.gameObject.SetActive(sysPet != null && !sysPet.isStarFull);

		this.ImageMoney.gameObject.SetActive(sysPet == null);
		this.TextMoney.gameObject.SetActive(sysPet == null);

		this.TextGetCondition.gameObject.SetActive(sysPet == null);

		this.ButtonUpgrade.gameObject.SetActive(false);//碎片升级

		this.ButtonPos1Down.gameObject.SetActive(false);
		this.ButtonPos2Down.gameObject.SetActive(false);
		
		this.ButtonPos1.interactable = sysPet != null;
		this.ButtonPos2.interactable = sysPet != null;

		// Buy appears only for a pet that is not owned and has a price above zero.
		this.ButtonBuy.gameObject.SetActive(sysPet == null && curCfgPet.money > 0);

		this.ImageCard.sprite = curCfgPet.imageSprite;
		
		int starNum = 0;
		if(sysPet != null)
		{
			starNum = sysPet.star;
			if(!sysPet.isStarFull)
			{
				// Upgrade appears once starPercent reaches 1. The text shows owned fragments over
				// starDic[star + 1], the entry for the next star; for example, 2 stars, 7
				// fragments and starDic[3] = 10 give "7/10".
				this.ButtonUpgrade.gameObject.SetActive(sysPet.starPercent >= 1);
				this.ImageBgStarProgress.fillAmount = sysPet.starPercent;
				this.TextProgress.text = GameManager.instance.userModel.getPetFragmentNum(curCfgPet.id) + "/" + curCfgPet.starDic[starNum + 1];
			}

			if(sysPet.isFighting)
			{
				this.TextState.text = "已上阵";
				// Position 1 shows the first recall button; any other position shows the second.
				if(sysPet.pos == 1)
				{
					this.ButtonPos1Down.gameObject.SetActive(true);
				}
				else
				{
					this.ButtonPos2Down.gameObject.SetActive(true);
				}
			}
			else
			{
				this.TextState.text = "未上阵";
			}
		}
		else
		{
			this.TextState.text = "未获得";		

			// This overrides the earlier activation: price widgets show only if canGainByMoney,
			// and the text is set only when visible.
			this.ImageMoney.gameObject.SetActive(curCfgPet.canGainByMoney);
			this.TextMoney.gameObject.SetActive(curCfgPet.canGainByMoney);
			if(this.TextMoney.gameObject.activeSelf)
			{
				this.TextMoney.text = string.Empty + curCfgPet.money;
			}
			
			// Always true here, because the condition text was activated for every unowned pet
			// above.
			if(this.TextGetCondition.gameObject.activeSelf)
			{
				this.TextGetCondition.text = curCfgPet.gainCondition;
			}
		}
		
		// For example, starNum 3 shows stars 1 to 3 and hides 4 and 5; an unowned pet shows none.
		for(int i = 0, len = starList.Count; i < len; i++)
		{
			this.starList[i].gameObject.SetActive((i + 1) <= starNum);
		}

		this.TextDamage.text = curCfgPet.pecentDesc;
		this.TextName.text = curCfgPet.name;
		
		this.addtionAttriList.setData(curCfgPet.addtionList);
		this.specailAttriList.setData(curCfgPet.specailList);
	}

	/// <summary>
	/// Hiding keeps the event subscriptions and current page, so reopening shows the same pet.
	/// </summary>
	private void onButtonCloseClick()
	{
		this.gameObject.SetActive (false);
	}

	private void onButtonBuyClick()
	{
		GameManager.instance.userModel.buyPet(curCfgPet);
	}

	/// <summary>
	/// refresh already disables this button for unowned pets, and this guard repeats that check.
	/// The panel redraws only if a subscribed event fires afterward.
	/// </summary>
	private void onButtonPos1Click()
	{
		UserModel.SysPet sysPet = GameManager.instance.userModel.getPet(curCfgPet.id);
		if(sysPet == null)
		{
			return;
		}

		GameManager.instance.userModel.setPetFighting(sysPet, 1);
	}

	private void onButtonPos2Click()
	{
		UserModel.SysPet sysPet = GameManager.instance.userModel.getPet(curCfgPet.id);
		if(sysPet == null)
		{
			return;
		}
		
		GameManager.instance.userModel.setPetFighting(sysPet, 2);
	}

	private void onButtonPos1DownClick()
	{
		setPetDown();
	}

	private void onButtonPos2DownClick()
	{
		setPetDown();
	}

	/// <summary>
	/// Both recall buttons share this method; slot 0 is passed.
	/// </summary>
	private void setPetDown()
	{
		UserModel.SysPet sysPet = GameManager.instance.userModel.getPet(curCfgPet.id);
		if(sysPet == null)
		{
			return;
		}
		
		GameManager.instance.userModel.setPetFighting(sysPet, 0);
	}

	/// <summary>
	/// Pre and Next are disabled at the ends, and the setter reloads the pet and redraws.
	/// </summary>
	private void onButtonPreClick()
	{
		curPageIdx--;
	}

	private void onButtonNextClick()
	{
		curPageIdx++;
	}

	/// <summary>
	/// Upgrade is shown only when starPercent is at least 1; ownership is checked again here.
	/// </summary>
	private void onButtonUpgradeClick()
	{
		UserModel.SysPet sysPet = GameManager.instance.userModel.getPet(curCfgPet.id);
		if(sysPet == null)
		{
			return;
		}
		
		GameManager.instance.userModel.upgradePet(sysPet);
	}

	void Start () 
	{
	}
	
	void Update () 
	{
	}
}


/// <summary>
/// A row is lit, with a star icon and yellow text, when its position is at most star − 1. For
/// example, 3 stars light positions 0 to 2; an unowned pet lights none.
/// </summary>
class ItemAdditionAttri : ItemBase
{
	private Image ImageStar;
	private Text TextName;

	public override void initComponent()
	{
		this.ImageStar = this.transform.Find("ImageStar").GetComponent<Image>();
		this.TextName = this.transform.Find("TextName").GetComponent<Text>();
	}

	public override void setData(object data)
	{
		UserModel.SysPet sysPet = GameManager.instance.userModel.getPet(PanelPet.instance.curCfgPet.id);

		this.ImageStar.gameObject.SetActive(sysPet != null && this.position <= sysPet.star - 1);
		if(this.ImageStar.gameObject.activeSelf)
		{
			this.TextName.color = Color.yellow;
		}
		else
		{
			this.TextName.color = Color.gray;
		}
		this.TextName.text = (string) data;
	}
}

/// <summary>
/// Shows the attribute string unchanged, with no dependence on stars.
/// </summary>
class ItemSpecailAttri : ItemBase
{
	private Text TextName;
	
	public override void initComponent()
	{
		this.TextName = this.transform.Find("TextName").GetComponent<Text>();
	}
	
	public override void setData(object data)
	{
		this.TextName.text = (string) data;
	}
}
