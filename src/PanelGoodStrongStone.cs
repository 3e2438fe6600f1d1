using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Detail popup for a strengthening stone: Strong switches to the armor forging view and closes
/// this popup, Compose opens the compose panel for the same item.
/// </summary>
public class PanelGoodStrongStone : MonoBehaviour
{
    Image ImageGood;
    Text TextDesc;
    Text TextName;
    Button ButtonClose;
    Button ButtonStrong;
    Button ButtonCompose;
    public void initComponent()
    {
        ImageGood = transform.Find("ImageGood").GetComponent<Image>();
        TextDesc = transform.Find("TextDesc").GetComponent<Text>();
        TextName = transform.Find("TextName").GetComponent<Text>();
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        ButtonStrong = transform.Find("ButtonStrong").GetComponent<Button>();
        ButtonCompose = transform.Find("ButtonCompose").GetComponent<Button>();
        ButtonClose.onClick.AddListener(delegate { onButtonCloseClick(); });
        ButtonStrong.onClick.AddListener(delegate { onButtonStrongClick(); });
        ButtonCompose.onClick.AddListener(delegate { onButtonComposeClick(); });
    }

    UserModel.SysGood item;
    /// <summary>
    /// initComponent must run before this, since it fills the widgets found there.
    /// </summary>
    public void setGood(UserModel.SysGood item)
    {
        this.item = item;
        ImageGood.sprite = AssetsManager.instance.getSprite("goods.bundle", item.image);
        TextName.text = item.name;
        TextDesc.text = item.desc;
    }


    void onButtonCloseClick()
    {
        this.gameObject.SetActive(false);
    }
    void onButtonStrongClick()
    {
        GameManager.instance.viewManager.showArmorForged();
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// This popup stays active, unlike the Strong action, so it remains behind the compose panel.
    /// </summary>
    void onButtonComposeClick()
    {
        GameManager.instance.viewManager.showGoodCompose(item);
    }
    void Start()
    {

    }


    void Update()
    {

    }
}
