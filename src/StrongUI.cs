/*
 * Strengthening and upgrade section of the armor view for one hero part. setUI binds the widgets
 * and buttons once, and setHeroPart picks one of two modes from needUpgrade. Strengthen mode shows
 * the single and multiple strengthen buttons, upgrade mode shows only the upgrade button, and the
 * text lines show stats before and after plus owned and required gold and stones. The buttons only
 * call the user model; the display changes only when setHeroPart is called again.
 */
using UnityEngine;
using UnityEngine.UI;

class StrongUI
{
    Text TextBefore;
    Text TextAfter;
    Text TextGold;
    Text TextStone;
    Button ButtonStong1;
    Button ButtonStong5;
    Button ButtonUpgrade;


    Transform ui;
    Text strong5Text;
    /// <summary>
    /// Levels the multiple strengthen button applies; set only in strengthen mode.
    /// </summary>
    int strongNum;
  
    UserModel.SysHeroPart heroPart;

    public void SetActive(bool value)
    {
        ui.gameObject.SetActive(value);
    }
    public void setUI(Transform transform)
    {
        ui = transform;
        TextBefore = transform.Find("TextBefore").GetComponent<Text>();
        TextAfter = transform.Find("TextAfter").GetComponent<Text>();
        TextGold = transform.Find("TextGold").GetComponent<Text>();
        TextStone = transform.Find("TextStone").GetComponent<Text>();
        ButtonStong1 = transform.Find("ButtonStong1").GetComponent<Button>();
        ButtonStong5 = transform.Find("ButtonStong5").GetComponent<Button>();
        strong5Text = transform.Find("ButtonStong5/Text").GetComponent<Text>();
        ButtonUpgrade = transform.Find("ButtonUpgrade").GetComponent<Button>();
        ButtonStong1.onClick.AddListener(delegate { onButtonStong1Click(); });
        ButtonStong5.onClick.AddListener(delegate { onButtonStong5Click(); });
        ButtonUpgrade.onClick.AddListener(delegate { onButtonUpgradeClick(); });
    }
    public void setHeroPart(UserModel.SysHeroPart heroPart)
    {
       
        this.heroPart = heroPart;
        bool upgrade = heroPart.needUpgrade;

        // With no armor the before and after lines are blanked, but the cost lines below are still
        // filled.
        if (heroPart.sysArmor != null)
        {
            int baseAttriValue = heroPart.sysArmor.baseAttriValue;

            if (!upgrade)
            {
                // Both lines add the strengthen bonus to the base value, at the current level and
                // the next. With base 100 and bonuses of 30 and 36 the texts read 130 and 136.
                TextBefore.text = "强化前:" + (baseAttriValue + heroPart.sysArmor.getStrongBaseAttriValueAdded(heroPart.level));
                TextAfter.text = "强化后:" + (baseAttriValue + heroPart.sysArmor.getStrongBaseAttriValueAdded(heroPart.level + 1));
            }
            else
            {
                TextBefore.text = "进阶前:" + (baseAttriValue + heroPart.sysArmor.getStrongBaseAttriValueAdded(heroPart.level));
                TextAfter.text = "进阶后:" + (baseAttriValue + heroPart.sysArmor.getStrongBaseAttriValueAdded(heroPart.level + 1));
            }
        }
        else
        {
            TextBefore.text = string.Empty;
            TextAfter.text = string.Empty;
        }
        ButtonUpgrade.gameObject.SetActive(upgrade);
        ButtonStong1.gameObject.SetActive(!upgrade);
        ButtonStong5.gameObject.SetActive(!upgrade);

        if (!upgrade)
        {
            // The multiple button strengthens all levels left before the next upgrade; with 3 left
            // its label shows 3. In upgrade mode the value is not updated, but the button is
            // hidden.
            strongNum = heroPart.leftLevelToNextUpgrade;
            strong5Text.text = "强化" + strongNum + "次";
         }

        // Each line shows owned against required, with the requirement looked up for the current
        // level and the stone type chosen by mode.
        if (upgrade)
        {
            TextGold.text = "金币:" + GameManager.instance.userModel.gold + "/" + GameManager.instance.userModel.getGoldNumOfUpgrade(heroPart.level);
            TextStone.text = "进阶石:" + GameManager.instance.userModel.getUpgradeStoneNum() + "/" + GameManager.instance.userModel.getUpgradeStoneNumOfUpgrade(heroPart.level);
        }
        else
        {
            TextGold.text = "金币:" + GameManager.instance.userModel.gold + "/" + GameManager.instance.userModel.getGoldNumOfStrong(heroPart.level);
            TextStone.text = "强化石:" + GameManager.instance.userModel.getStoneNum() + "/" + GameManager.instance.userModel.getStoneNumOfStrong(heroPart.level);
        }
        
    }

    void onButtonStong1Click()
    {
      // Always one level, whatever strongNum is.
      GameManager.instance.userModel.strongHeroPart(heroPart,1);
    }
    void onButtonStong5Click()
    {
        GameManager.instance.userModel.strongHeroPart(heroPart, strongNum);
    }
    void onButtonUpgradeClick()
    {
        GameManager.instance.userModel.upgradeHeroPart(heroPart);
    }
}
