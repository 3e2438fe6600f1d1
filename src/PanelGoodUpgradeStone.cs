using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Detail popup for an upgrade stone, routing to the armor forging view or to the compose panel in
/// the same way as the strengthening stone popup.
/// </summary>
public class PanelGoodUpgradeStone : MonoBehaviour
{
    Image ImageGood;
    Text TextDesc;
    Text TextName;
    Button ButtonClose;
    Button ButtonUpgrade;
    Button ButtonCompose;
    public void initComponent()
    {
        ImageGood = transform.Find("ImageGood").GetComponent<Image>();
        TextDesc = transform.Find("TextDesc").GetComponent<Text>();
        TextName = transform.Find("TextName").GetComponent<Text>();
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        ButtonUpgrade = transform.Find("ButtonUpgrade").GetComponent<Button>();
        ButtonCompose = transform.Find("ButtonCompose").GetComponent<Button>();
        ButtonClose.onClick.AddListener(delegate { onButtonCloseClick(); });
        ButtonUpgrade.onClick.AddListener(delegate { onButtonUpgradeClick(); });
        ButtonCompose.onClick.AddListener(delegate { onButtonComposeClick(); });
    }

    UserModel.SysGood item;
    /// <summary>
    /// Expects initComponent to have found the widgets already.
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
    /// <summary>
    /// The forging view is opened before the popup hides itself.
    /// </summary>
    void onButtonUpgradeClick()
    {
        GameManager.instance.viewManager.showArmorForged();
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Leaves this popup open while the compose panel shows the same item.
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
