/*
 * Detail popup for an identify scroll whose only action is selling the whole stack, after which it
 * always closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelGoodIdentifyScroll : MonoBehaviour
{
    Image ImageGood;
    Text TextDesc;
    Text TextName;
    Button ButtonClose;
    Button ButtonSell;
    public void initComponent()
    {
        ImageGood = transform.Find("ImageGood").GetComponent<Image>();
        TextDesc = transform.Find("TextDesc").GetComponent<Text>();
        TextName = transform.Find("TextName").GetComponent<Text>();
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        ButtonSell = transform.Find("ButtonSell").GetComponent<Button>();
        ButtonClose.onClick.AddListener(delegate { onButtonCloseClick(); });
        ButtonSell.onClick.AddListener(delegate { onButtonSellClick(); });
    }

    UserModel.SysGood item;
    public void setGood(UserModel.SysGood item)
    {
        this.item = item;
        ImageGood.sprite = AssetsManager.instance.getSprite("goods.bundle", item.image);
        TextName.text = item.name;
        TextDesc.text = item.desc;
    }


    void onButtonCloseClick()
    {
        gameObject.SetActive(false);
    }
    void onButtonSellClick()
    {
        // count is read at click time, so the entire current stack is sold in one call, not one
        // unit as in PanelGoodBuff.
        GameManager.instance.userModel.sellGood(item,item.count);
        gameObject.SetActive(false);
    }

    void Start()
    {

    }


    void Update()
    {

    }
}
