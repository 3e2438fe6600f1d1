/*
 * Displays one hero equipment part: its level, and either the equipped armor's sprite and grade or
 * the placeholder sprite the armor image had when initComponent ran. Clicking the part makes it
 * the current part of the PanelForged passed to setHeroPart, and setSelected toggles the
 * highlight.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemHeroPart : MonoBehaviour
{
    private Image ImageArmor;
    private Sprite oriImage;
    private Text TextLv;
    private Image ImageSelected;
    private Image ImageArmorGrade;
    private UserModel.SysHeroPart heroPart;
    private PanelForged panel;

    void Start()
    {

    }

    public void initComponent()
    {
        ImageArmor = transform.Find("ImageArmor").gameObject.GetComponent<Image>();
        ImageArmorGrade = transform.Find("ImageArmorGrade").gameObject.GetComponent<Image>();
        ImageSelected = transform.Find("ImageSelected").gameObject.GetComponent<Image>();
        setSelected(false);
        // Captured once so setHeroPart can restore it for parts with no armor.
        oriImage = ImageArmor.sprite;
        EventTriggerListener.Get(gameObject).onClick = OnItemClick;
        TextLv = transform.Find("TextLv").gameObject.GetComponent<Text>();
    }

    public void setHeroPart(UserModel.SysHeroPart heroPart, PanelForged panel)
    {
        this.heroPart = heroPart;
        this.panel = panel;
        TextLv.text = "Lv." + (heroPart.level);
        // The grade badge is visible only when armor is equipped.
        ImageArmorGrade.gameObject.SetActive(null != this.heroPart.sysArmor);
        if (this.heroPart.sysArmor == null)
        {
            ImageArmor.sprite = oriImage;
            return;
        }
        ImageArmor.sprite = this.heroPart.sysArmor.imageSprite;
        ImageArmorGrade.sprite = this.heroPart.sysArmor.imageGradeSprite;
    }

    public void setSelected(bool value)
    {
        ImageSelected.gameObject.SetActive(value);
    }

    private void OnItemClick(GameObject go)
    {
        // Needs setHeroPart to have run first; panel stays null until then.
        panel.curPart = heroPart;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
