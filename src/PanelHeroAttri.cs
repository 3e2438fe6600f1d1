/*
 * Shows a list of attribute lines in one of two modes: the attributes of the runes currently worn,
 * or the selected hero's configured attributes together with the total amount paid. initComponent
 * collects the numbered line Texts once. setRuneAttri and setHero then fill as many lines as they
 * have entries for and hide the rest. TmpExpAttri lets an experience line share the same display
 * path as the configured attributes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PanelHeroAttri : MonoBehaviour {


	// Use this for initialization
    public void initComponent()
    {
        Transform attriTransform = null;
        // Collects children named "TextAttri1 (1)", "TextAttri1 (2)" and so on, stopping at the
        // first number that has no child. A gap in the numbering therefore cuts the list short at
        // that point.
        for (int index = 1; index <= int.MaxValue; index ++)
        {
            attriTransform = transform.Find("UIAttri/TextAttri1 (" + index + ")");
            if (null == attriTransform)
            {
                break;
            }
            attriTextList.Add(attriTransform.gameObject.GetComponent<Text>() as Text);
        }
        TextTotalCharge = transform.Find("TextTotalCharge").GetComponent<Text>() as Text;
        TextEmptyTip = transform.Find("TextEmptyTip").GetComponent<Text>() as Text;
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>() as Button;
        ButtonClose.onClick.AddListener(() => { onButtonCloseClick(); });
    }
    private void onButtonCloseClick()
    {
        this.gameObject.SetActive(false);
    }

    public void setRuneAttri()
    {
        this.TextTotalCharge.gameObject.SetActive(false);
        // Entries are shown in the dictionary's enumeration order. Any entries beyond the number
        // of line Texts are dropped.
        Dictionary<int, int> attriDic = GameManager.instance.runeModel.putOnRuneAttriDic;
        int attriTextCount = attriTextList.Count;
        int realCount = attriDic.Count;
        int index = 0;
        foreach (KeyValuePair<int, int> kvp in attriDic)
        {
            if (index >= attriTextCount)
            {
                break;
            }
            this.attriTextList[index].gameObject.SetActive(true);
            this.attriTextList[index].text = GameManager.instance.cfgManager.getAttriDesc(kvp.Key, kvp.Value);
            index ++ ;
        }
        for (index = realCount; index < attriTextCount;index ++ )
        {
            this.attriTextList[index].gameObject.SetActive(false);
        }
        // The empty tip appears only when no rune attributes are worn.
        this.TextEmptyTip.gameObject.SetActive(realCount <= 0);
    }

    public void setHero(UserModel.SysHero hero)
    {
        // The filtered list is built once and cached, so it reflects the configuration as it was
        // at the first call.
        if (null == _showAttriList)
        {
            _showAttriList = new List<CfgManager.CfgHeroAttri>();
            List<CfgManager.CfgHeroAttri> realList = GameManager.instance.cfgManager.heroAttriList;
            int totalLen = realList.Count;
            for (int index = 0; index < totalLen; index++)
            {
                if (realList[index].showInAttriPanel)
                {
                    _showAttriList.Add(realList[index]);
                }
            }
            // Puts the experience entry first, ahead of every configured attribute. Because of
            // this entry, showCount below is at least 1.
            _showAttriList.Insert(0, new TmpExpAttri());
        }
        int showCount = _showAttriList.Count;
        int attriTextCount = attriTextList.Count;
        CfgManager.CfgHeroAttri cfgAttri = null;
        for (int index = 0; index < attriTextCount; index++)
        {
            if (index < showCount)
            {
                cfgAttri = _showAttriList[index];
                this.attriTextList[index].gameObject.SetActive(true);
                // Each entry formats its own line from the hero passed in.
                this.attriTextList[index].text = cfgAttri.getShowStr(hero);
            }
            else
            {
                this.attriTextList[index].gameObject.SetActive(false);
            }
        }
        this.TextEmptyTip.gameObject.SetActive(showCount <= 0);
        this.TextTotalCharge.gameObject.SetActive(true);
        this.TextTotalCharge.text = "当前累计充值:" + GameManager.instance.userModel.totalPay;
       
    }

    private List<CfgManager.CfgHeroAttri> _showAttriList = null;
    private List<Text> attriTextList = new List<Text>();
    private Text TextTotalCharge = null;
    private Text TextEmptyTip = null;
    private Button ButtonClose = null;
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}

/// <summary>
/// Attribute entry whose line shows the user's experience progress and ignores the hero argument.
/// </summary>
class TmpExpAttri : CfgManager.CfgHeroAttri
{
    public override string getShowStr(UserModel.SysHero hero)
    {
        return "经验值:" + GameManager.instance.userModel.expProgress;
    }
}
