/*
 * Settings panel holding music and sound toggles plus about, CD key, share, star and cloud-save
 * upload buttons, with the last upload time and a help text. initComponent finds every child
 * widget by name, wires the handlers and subscribes to music, sound and share-count events. It
 * then loads toggle states and visibility flags from the user and config models. Cloud upload runs
 * as a coroutine on this panel. When no passport exists yet, the upload waits until the register
 * panel reports success.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSetting : PanelBase
{
	private Button ButtonClose;
	private Toggle ButtonBGM;
	private Toggle ButtonAudio;
	private Button ButtonAbout;
	private Button ButtonCDKey;
	private Button ButtonShare;
	private Button ButtonStar;
	private Text TextShareMoney;
	private Text TextStarMoney;
	private Text TextStarMoneyDesc;
	private Image ImageStarMoney;
	private Image ImageShareMoney;
	private Button ButtonUpload;
	private Text TextUploadTime;
	private Button ButtonHelp;
	void Start()
	{

	}

	public override void initComponent()
	{
		ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
		ButtonBGM= transform.Find("ToggleBGM").GetComponent<Toggle>();
		ButtonAudio= transform.Find("ToggleAudio").GetComponent<Toggle>();
		ButtonAbout= transform.Find("ButtonAbout").GetComponent<Button>();
		ButtonCDKey= transform.Find("ButtonCDKey").GetComponent<Button>();
		ButtonShare= transform.Find("ButtonShare").GetComponent<Button>();
		ButtonStar= transform.Find("ButtonStar").GetComponent<Button>();
		TextShareMoney= transform.Find("TextShareMoney").GetComponent<Text>();
		TextStarMoney= transform.Find("TextStarMoney").GetComponent<Text>();
		TextStarMoneyDesc= transform.Find("TextStarMoneyDesc").GetComponent<Text>();
		ImageStarMoney= transform.Find("ImageStarMoney").GetComponent<Image>();
		ImageShareMoney= transform.Find("ImageShareMoney").GetComponent<Image>();
		ButtonUpload= transform.Find("ButtonUpload").GetComponent<Button>();
		TextUploadTime= transform.Find("TextUploadTime").GetComponent<Text>();
		ButtonHelp= transform.Find("ButtonHelp").GetComponent<Button>();
		ButtonClose.onClick.AddListener(()=>{
			onButtonCloseClick();
		});

		ButtonBGM.onValueChanged.AddListener(onButtonBackGroundMusicClick);
		ButtonAudio.onValueChanged.AddListener(onButtonAudioEffectClick);
		ButtonAbout.onClick.AddListener(()=>{
			onButtonAboutClick();
		});
		ButtonCDKey.onClick.AddListener(()=>{
			onButtonCDKeyClick();
		});
		ButtonShare.onClick.AddListener(()=>{
			onButtonShareClick();
		});
		ButtonStar.onClick.AddListener(()=>{
			onButtonStarClick();
		});
		ButtonUpload.onClick.AddListener(()=>{
			onButtonUploadClick();
		});
		ButtonHelp.onClick.AddListener(()=>{
			onButtonHelpClick();
		});

		EventsMgr.instance.AttachEvent(GameEvents.BMG_STATE_CHANGE, onBgmStateChange);
		EventsMgr.instance.AttachEvent(GameEvents.AUDIO_STATE_CHAGNE, onAudioStateChange);
		EventsMgr.instance.AttachEvent(GameEvents.SHARE_COUNT_CHANGE, onShareCntChange);

		// The toggle listeners are already attached, so assigning isOn here calls changeBgm or
		// changeAudio with the stored value whenever it differs from the toggle's initial state.
		ButtonBGM.isOn=GameManager.instance.userModel.isBGMOn;
		ButtonAudio.isOn= GameManager.instance.userModel.isAudioOn;

		// The label is a plus sign followed by the configured reward amount.
		TextShareMoney.text="+"+GameManager.instance.cfgManager.shareMoney;
		TextStarMoney.text="+"+GameManager.instance.cfgManager.starMoney;

		bool isShowCommnet = GameManager.instance.cfgManager.isShowComment;
		isShowCommnet = false;
		TextStarMoneyDesc.gameObject.SetActive(isShowCommnet);
		TextStarMoney.gameObject.SetActive(isShowCommnet);
		ButtonStar.gameObject.SetActive(isShowCommnet);
		ImageStarMoney.gameObject.SetActive(isShowCommnet);
		// Visibility of the CD key button comes straight from config.
		ButtonCDKey.gameObject.SetActive(GameManager.instance.cfgManager.isCdkeyVisible);
		onBgmStateChange(null);
		onAudioStateChange(null);
		refreshButton();
		refreshUploadTime();
	}

	/// <summary>
	/// With a passport the upload starts at once. Otherwise the register panel is opened and given
	/// onRegistered as its callback, so the upload begins only after registration.
	/// </summary>
	private void onButtonUploadClick()
	{
		if(GameManager.instance.cloudDocumentModel.hasPassport){
			// The coroutine runs on this panel's GameObject, so deactivating the panel stops an
			// upload in progress.
			StartCoroutine(GameManager.instance.cloudDocumentModel.uploadDocument(onUploadDocument));
		}else {
			showPanel<PanelRegister>(null);
			// getPanel returns the PanelRegister that showPanel just opened; the cast is needed to
			// reach setRegister.
			PanelRegister panel = getPanel<PanelRegister>() as PanelRegister;
			panel.setRegister(onRegistered);
		}
	}
	private void onRegistered()
	{
		StartCoroutine(GameManager.instance.cloudDocumentModel.uploadDocument(onUploadDocument));
	}
	/// <summary>
	/// A failed upload leaves the label and tips untouched.
	/// </summary>
	private void onUploadDocument(bool isSuccess, string msg)
	{
		if(isSuccess){
			refreshUploadTime();
			showTips("上传存档成功");
		}
	}

	private void refreshUploadTime()
	{
		// An uploadTime of 0 means nothing has been uploaded yet, so a placeholder is shown
		// instead of a formatted timestamp.
		if(GameManager.instance.cloudDocumentModel.uploadTime == 0){
			TextUploadTime.text = "无";
			return;
		}
		TextUploadTime.text = TimeUtils.instance.getTimeFormatByTimeStamp(GameManager.instance.cloudDocumentModel.uploadTime);
	}

	private void onButtonHelpClick()
	{
		// The help text is one string of newline-separated items, with rich-text color tags
		// wrapping the last two.
		showPanel<PanelHelp>("1.同一个账号备份次数无限制,但是永久最多进行3次还原。\n2.下载云存档之后，数据将全部覆盖为该云存档，其他数据将丢失。\n<color=red>3.建议常备份，尤其是充值以后;若充值后未备份,还原后引起的钻石丢失,官方不予补偿。\n4.云存档是将存档从一个设备导到另一个设备，而不是多台设备同玩一个账号。由此引起的存档混乱或丢失,官方不予处理。</color>\n");
	}

	private void onShareCntChange(object data)
	{
		refreshButton();
	}
	/// <summary>
	/// Once the user has shared, the share button is disabled, the reward icon is hidden and the
	/// reward text is replaced; otherwise the plus-amount text is restored.
	/// </summary>
	private void refreshButton()
	{
		bool isShared = GameManager.instance.userModel.hasShared;
		ButtonShare.interactable = !isShared;
		ImageShareMoney.gameObject.SetActive(!isShared);
		if(isShared)
		{
			TextShareMoney.text="今日已分享";
		}else{
			TextShareMoney.text="+"+GameManager.instance.cfgManager.shareMoney;
		}
		ImageShareMoney.gameObject.SetActive(false);
		TextShareMoney.gameObject.SetActive(false);
		ButtonShare.gameObject.SetActive(false);
	}
	private void onButtonShareClick()
	{
		// Returns early once the user has shared, whatever the button's interactable state.
		if(GameManager.instance.userModel.hasShared){
			return;
		}
		Main.instance.ssdkUtils.shareUrl();
	}
	private void onButtonStarClick()
	{
		 string yourAppId = "YOUR_APP_ID"; 
         string url = "itms-apps://itunes.apple.com/app/id" + yourAppId;  
         Application.OpenURL(url);
	}

	private void onBgmStateChange(object data)
	{

	}
	private void onAudioStateChange(object data)
	{
		
	}

	private void onButtonCloseClick()
	{
		this.gameObject.SetActive(false);
	}
	//背景声改变
	private void onButtonBackGroundMusicClick(bool value)
	{
		GameManager.instance.userModel.changeBgm(value);
	}
	//声效改变
	private void onButtonAudioEffectClick(bool value)
	{
		GameManager.instance.userModel.changeAudio(value);
	}
	private void onButtonAboutClick()
	{
		GameManager.instance.viewManager.showPanel<PanelAbout>();
	}
	/// <summary>
	/// Opens the CD key panel and then hides this one, so the two are not left open together.
	/// </summary>
	private void onButtonCDKeyClick()
	{
		GameManager.instance.viewManager.showPanel<PanelCDKey>();
		onButtonCloseClick();
	}

	void Update()
	{
	}
}
