/*
 * Shows a detail popup for a non-armor shop entry. setData takes the SysShop directly and copies
 * its sprite, name, description and type name into the view. The use button buys that entry
 * through buyShop and then hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using old;

public class PanelShopGood : PanelBase
{
    Image ImageGood;
    Text TextDesc;
    Text TextName;
    Button ButtonClose;
    Text TextTitle;
    Button ButtonUse;
    SysShop cfgShop;
    public PanelShopGood()
    {
    }

    public override void initComponent()
    {
        ImageGood = transform.Find("ImageGood").GetComponent<Image>();
        TextDesc = transform.Find("TextDesc").GetComponent<Text>();
        TextName = transform.Find("TextName").GetComponent<Text>();
        TextTitle = transform.Find("TextTitle").GetComponent<Text>();
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        ButtonUse = transform.Find("ButtonUse").GetComponent<Button>();

        ButtonClose.onClick.AddListener(() =>
        {
            onButtonCloseClick();
        });

        ButtonUse.onClick.AddListener(() =>
        {
            onButtonUseClick();
        });
    }
    public override void setData(object data)
    {
        setGood(data as SysShop);
    }
    void setGood(SysShop cfgShop)
    {
        // Kept for the use button. Passing setData anything other than a SysShop leaves this null,
        // and the next line dereferences it.
        this.cfgShop = cfgShop;
        ImageGood.sprite = cfgShop.imageSprite;
        TextName.text = cfgShop.name;
        TextDesc.text = cfgShop.tmpDesc;
        TextTitle.text = cfgShop.tmpTypeName;
    }
    void onButtonCloseClick()
    {
        gameObject.SetActive(false);
    }
    void onButtonUseClick()
    {
        // The panel closes right after the buy call, since buyShop's outcome is not checked here.
        GameManager.instance.userModel.buyShop(cfgShop);
        onButtonCloseClick();
    }
}
