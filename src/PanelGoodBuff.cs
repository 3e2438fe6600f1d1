/*
 * Detail popup for a pack item that is either a good or a pet fragment. Sell removes one unit
 * through the user model method that matches the item's runtime type. Use dispatches on the good's
 * config type to the exp, buff, skill or hang-up call, or for a pet fragment opens the pet view.
 * After either action the panel closes once itemCount is zero or below.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelGoodBuff : MonoBehaviour
{
    Image ImageGood;
    Text TextDesc;
    Text TextName;
    Button ButtonClose;
    Button ButtonSell;
    Button ButtonUse;
    public void initComponent()
    {
        ImageGood = transform.Find("ImageGood").GetComponent<Image>();
        TextDesc = transform.Find("TextDesc").GetComponent<Text>();
        TextName = transform.Find("TextName").GetComponent<Text>();
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        ButtonSell = transform.Find("ButtonSell").GetComponent<Button>();
        ButtonUse = transform.Find("ButtonUse").GetComponent<Button>();
        ButtonClose.onClick.AddListener(delegate { onButtonCloseClick(); });
        ButtonSell.onClick.AddListener(delegate { onButtonSellClick(); });
        ButtonUse.onClick.AddListener(delegate { onButtonUseClick(); });
    }

    UserModel.SysPackItem item;
    public void setGood(UserModel.SysPackItem item)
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
        // An item of neither type is not sold, yet the count check below still runs.
        if(item is UserModel.SysGood)
        {
            GameManager.instance.userModel.sellGood(item as UserModel.SysGood, 1);
        }
        else if (item is UserModel.SysPetFragment)
        {
            GameManager.instance.userModel.sellPetFragment(item as UserModel.SysPetFragment, 1);
        }
        if (item.itemCount <= 0)
        {
            close();
        }
    }
    void onButtonUseClick()
    {
        Debug.Log("onButtonUseClick");
        if(item is UserModel.SysGood)
        {
            UserModel.SysGood good = item as UserModel.SysGood;
            Debug.Log("this.item :" + item+",good.cfgGood::"+good.cfgGood);
            // The tests run in order and the first match wins; a config of none of these types
            // makes the click do nothing.
            if(good.cfgGood is CfgManager.CfgGoodExp)
            {
                GameManager.instance.userModel.useGoodExp(good);
            }
            else if (good.cfgGood is CfgManager.CfgGoodBuff)
            {
                // Buff goods are applied to the hero currently selected in PanelRole.
                GameManager.instance.userModel.useGoodBuff(PanelRole.instance.curHero,good);
            }
            else if(good.cfgGood is CfgManager.CfgGoodSkill)
            {
                GameManager.instance.userModel.useGoodSkill(good);
            }else if(good.cfgGood is Assets.Scripts.model.itemobjs.CfgGoodHangingUp)
            {
                GameManager.instance.userModel.useHangUp(good);
            }
        }
        else if (item is UserModel.SysPetFragment)
        {
            UserModel.SysPetFragment petF = item as UserModel.SysPetFragment;
            // No user model call is made for a fragment here; it only opens the pet view.
            GameManager.instance.viewManager.showPet();
        }

        // Checked after the action, so the count reflects what the model just consumed or sold.
        if (item.itemCount <= 0)
        {
            close();
        }
    }

    void close()
    {
        gameObject.SetActive(false);

    }
    void Start () {
	
	}
	

	void Update () {
	
	}
}
