/*
 * Shows one embedded gem: setStone looks the id up in the config manager and displays that gem's
 * added-attribute text and sprite in the children found by initComponent.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemArmorStone : MonoBehaviour
{
    private Text TextAttri;
    private Image ImageStone;

    public void initComponent()
    {
        TextAttri = transform.Find("TextAttri").gameObject.GetComponent<Text>();
        ImageStone = transform.Find("ImageStone").gameObject.GetComponent<Image>();
    }

    public void setStone(int cfgStoneId)
    {
        LogManager.instance.Log("ItemArmorStone cfgStoneId:" + cfgStoneId);
        CfgManager.CfgGemStone cfgGemStone = GameManager.instance.cfgManager.getGemstone(cfgStoneId);
        TextAttri.text = cfgGemStone.attriAddedDesc;
        ImageStone.sprite = cfgGemStone.imageSprite;
    }
}
