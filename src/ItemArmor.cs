/*
 * Drives one equipment slot. initComponent finds the child images and level text, remembers the
 * empty-slot sprite and hooks clicks. setArmor then shows either that placeholder or the armor's
 * sprite, grade and wear level. A click on a filled slot opens the armor details for PanelRole's
 * current hero.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemArmor : MonoBehaviour
{
    private Image imageArmor;
    private Image ImageArmorGrade;
    private Text TextPutonLv;

    private Sprite oriImage;
    private int part;
    private UserModel.SysArmor armor;

    // Use this for initialization
    void Start()
    {

    }

    public void initComponent()
    {
        imageArmor = transform.Find("ImageArmor").gameObject.GetComponent<Image>();
        ImageArmorGrade = transform.Find("ImageArmorGrade").gameObject.GetComponent<Image>();
        TextPutonLv = transform.Find("TextPutonLv").gameObject.GetComponent<Text>();
        // The sprite present at init is kept so that setArmor(null) can restore it.
        oriImage = imageArmor.sprite;
        EventTriggerListener.Get(imageArmor.gameObject).onClick = OnItemClick;
    }


    public void setPart(int part)
    {
        this.part = part;
    }

    public void setArmor(UserModel.SysArmor item)
    {
        armor = item;
        ImageArmorGrade.gameObject.SetActive(null != armor);
        TextPutonLv.gameObject.SetActive(null != armor);
        if (armor == null)
        {
            imageArmor.sprite = oriImage;
        }
        else
        {
            TextPutonLv.text = "Lv." + armor.putOnLv;
            imageArmor.sprite = item.imageSprite;
            ImageArmorGrade.sprite = item.imageGradeSprite;
        }
    }

    /// <summary>
    /// An empty slot responds only for the head part, with a tip; clicks on other empty parts are
    /// ignored.
    /// </summary>
    private void OnItemClick(GameObject go)
    {
        if (armor == null)
        {
            if(part == CfgManager.CfgArmor.PART_HEAD)
            {
                GameManager.instance.viewManager.showTips("敬请期待");
            }
            return;
        }
        GameManager.instance.viewManager.showArmor(armor, PanelRole.instance.curHero);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
