/*
 * Detail popup for a gemstone good. Embed opens the armor forging view and closes this popup;
 * Compose opens the compose panel for the same item and leaves this popup open behind it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelGoodGemstone : MonoBehaviour
{
    Image ImageGood;
    Text TextDesc;
    Text TextName;
    Button ButtonClose;
    Button ButtonEmbe;
    Button ButtonCompose;
    public void initComponent()
    {
        ImageGood = transform.Find("ImageGood").GetComponent<Image>();
        TextDesc = transform.Find("TextDesc").GetComponent<Text>();
        TextName = transform.Find("TextName").GetComponent<Text>();
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        ButtonEmbe = transform.Find("ButtonEmbe").GetComponent<Button>();
        ButtonCompose = transform.Find("ButtonCompose").GetComponent<Button>();
        ButtonClose.onClick.AddListener(delegate { onButtonCloseClick(); });
        ButtonEmbe.onClick.AddListener(delegate { onButtonEmbeClick(); });
        ButtonCompose.onClick.AddListener(delegate { onButtonComposeClick(); });
    }

    UserModel.SysGood item;
    /// <summary>
    /// initComponent must have run first, since this writes straight to the widgets it found.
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
    void onButtonEmbeClick()
    {
        GameManager.instance.viewManager.showArmorForged();
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Unlike Embed, this does not hide the popup, so it is still shown when the compose panel
    /// closes.
    /// </summary>
    void onButtonComposeClick()
    {
        GameManager.instance.viewManager.showGoodCompose(this.item);
    }
    void Start()
    {

    }


    void Update()
    {

    }
}
