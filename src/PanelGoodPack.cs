/*
 * Detail popup for a pack good: it shows the item, and Use asks the user model to open one pack.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelGoodPack : MonoBehaviour
{
    Image ImageGood;
    Text TextDesc;
    Text TextName;
    Button ButtonClose;
    Button ButtonUse;
    public void initComponent()
    {
        ImageGood = transform.Find("ImageGood").GetComponent<Image>();
        TextDesc = transform.Find("TextDesc").GetComponent<Text>();
        TextName = transform.Find("TextName").GetComponent<Text>();
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        ButtonUse = transform.Find("ButtonUse").GetComponent<Button>();
        ButtonClose.onClick.AddListener(delegate { onButtonCloseClick(); });
        ButtonUse.onClick.AddListener(delegate { onButtonUseClick(); });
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
    void onButtonUseClick()
    {

        GameManager.instance.userModel.usePack(item);
        // Read after usePack, so this sees the updated count; the popup stays open for opening
        // further packs while any remain.
        if(item.count <= 0)
        {
            gameObject.SetActive(false);
        }
    }

    void Start()
    {

    }


    void Update()
    {

    }
}
