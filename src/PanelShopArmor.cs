/*
 * Shows a purchase popup for one armor shop entry. setData unpacks a PanelShopArmorData into
 * setArmor, which reads the armor, grade and attribute configs and fills the name, images, level,
 * slot title and attribute lines. The shop entry is kept so the buy button can pass it to buyShop
 * before hiding the panel. initComponent must run before setData, because setArmor writes to the
 * components it looks up.
 */
using UnityEngine;
using UnityEngine.UI;
using old;

public class PanelShopArmor : PanelBase
{
    Image ImageArmor;
    Image ImageArmorGrade;
    Text TextName;
    Text TextAttri;
    Text TextTitle;
    Button ButtonClose;
    Button ButtonBuy;
    Text TextFactor;
    Text TextPutonLv;

    /// <summary>
    /// Set at the start of setArmor, before any early return, so buying uses the latest entry even
    /// when the armor config lookup fails.
    /// </summary>
    SysShop cfgShop;


    public PanelShopArmor()
    {
    }


    public override void initComponent()
    {
        ImageArmor = transform.Find("ImageArmor").GetComponent<Image>();
        ImageArmorGrade = transform.Find("ImageArmorGrade").GetComponent<Image>();
        TextName = transform.Find("TextName").GetComponent<Text>();
        TextPutonLv = transform.Find("TextPutonLv").GetComponent<Text>();
        TextAttri = transform.Find("TextAttri").GetComponent<Text>();
        TextTitle = transform.Find("TextTitle").GetComponent<Text>();
        TextFactor = transform.Find("TextFactor").GetComponent<Text>();
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        ButtonBuy = transform.Find("ButtonBuy").GetComponent<Button>();

        ButtonClose.onClick.AddListener(() =>
        {
            onButtonCloseClick();
        });

        ButtonBuy.onClick.AddListener(() =>
        {
            onButtonBuyClick();
        });
    }


    public override void setData(object data)
    {
        // Expects a PanelShopArmorData; any other object makes cfgData null, and the next line
        // dereferences it.
        PanelShopArmorData cfgData = data as PanelShopArmorData;
        setArmor(cfgData.cfgArmorId, cfgData.grade, cfgData.cfgShop);
    }

    void setArmor(int cfgArmorId, int grade, SysShop cfgShop)
    {
        this.cfgShop = cfgShop;
        // A missing armor config returns early and leaves the previous armor's texts and images on
        // screen.
        CfgManager.CfgArmor cfgArmor = GameManager.instance.cfgManager.getArmor(cfgArmorId);
        if (null == cfgArmor)
        {
            return;
        }

        ImageArmor.sprite = cfgArmor.imageSprite;

        Sprite imageGrade = null;
        CfgManager.CfgArmorGrade cfgArmorGrade = null;
        // Grade 0 means no grade: no background sprite, a white name and no grade config, and the
        // missing config later selects the generic factor note.
        if (grade == 0)
        {
            imageGrade = null;
            cfgArmorGrade = null;
            TextName.color = Color.white;
        }
        else
        {
            // The grade is appended after a literal 0, so grade 3 loads the file ending in _03.png
            // from the armors bundle.
            string file = "assets/images/armors/zhuangbeibeijing_0" + grade + ".png";
            imageGrade = AssetsManager.instance.getSprite("armors.bundle", file);
            cfgArmorGrade = GameManager.instance.cfgManager.getArmorGrade(grade);
            TextName.color = cfgArmorGrade.unityColor;
        }
        ImageArmorGrade.sprite = imageGrade;
        TextName.text = cfgArmor.name;
        TextPutonLv.text = "装备等级:" + cfgArmor.putOnLv;
        TextTitle.text = GameManager.instance.cfgManager.getPart(cfgArmor.part);

        CfgManager.CfgHeroAttri cfgHeroAttri = GameManager.instance.cfgManager.getCfgHeroAttri(cfgArmor.baseAttriId);
        if (null == cfgHeroAttri)
        {
            return;
        }

        if (null == cfgArmorGrade)
        {
            TextAttri.text = cfgHeroAttri.name + " " + cfgArmor.baseAttriValue;
            TextFactor.text = "(基础随鉴定品质有不同倍数增幅)";
            TextFactor.gameObject.SetActive(true);
        }
        else
        {
            // Factors are stored in units of 1/10000 and turned into percentages, so an entry of
            // 15000 gives about 150 before the percent sign.
            string min = ((int.Parse(cfgArmorGrade.baseAttriFactorAry[0]) * 0.0001f) * 100f) + "%";
            string max = ((int.Parse(cfgArmorGrade.baseAttriFactorAry[1]) * 0.0001f) * 100f) + "%";
            // Compares the formatted strings. When both ends of the range are equal, the exact
            // boosted value is shown instead of a range.
            if (!min.Equals(max))
            {
                TextAttri.text = cfgHeroAttri.name + " " + cfgArmor.baseAttriValue;
                TextFactor.text = "(" + cfgArmorGrade.name + "品质基础属性 " + min + "~" + max + " 增幅)";
                TextFactor.gameObject.SetActive(true);
            }
            else
            {
                // Applies the single factor and rounds up. For example, base 37 with factor 15000
                // gives 37 * 1.5 = 55.5, shown as 56.
                TextAttri.text = cfgHeroAttri.name + " " + Mathf.Ceil(cfgArmor.baseAttriValue * 0.0001f * int.Parse(cfgArmorGrade.baseAttriFactorAry[0]));
                TextFactor.gameObject.SetActive(false);
            }
        }
    }

    void onButtonCloseClick()
    {
        gameObject.SetActive(false);
    }
    void onButtonBuyClick()
    {
        GameManager.instance.userModel.buyShop(cfgShop);
        onButtonCloseClick();
    }
}

/// <summary>
/// Carries the armor config id, grade and shop entry from a shop cell to PanelShopArmor.setData;
/// ItemShop fills grade from the entry's itemNumOrGrade.
/// </summary>
public class PanelShopArmorData
{
    public SysShop cfgShop;
    public int cfgArmorId;
    public int grade;

    public PanelShopArmorData(int cfgArmorId, int grade, SysShop cfgShop)
    {
        this.cfgArmorId = cfgArmorId;
        this.grade = grade;
        this.cfgShop = cfgShop;
    }
}
