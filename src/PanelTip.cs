/*
 * Pop-up that shows a TipData's name, count and description, which arrive through setData.
 * Clicking the background image hides it again. ItemCommonReward opens it with a reward's tip
 * data.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelTip : PanelBase {


    private Text TextName;
    private Text TextNum;
    private Text TextDesc;
    private Image ImageBg;

    public PanelTip()
    {
        
    }


    public override void initComponent()
    {
        TextName = transform.Find("TextName").GetComponent<Text>();
        TextNum = transform.Find("TextNum").GetComponent<Text>();
        TextDesc = transform.Find("TextDesc").GetComponent<Text>();
        ImageBg = transform.Find("ImageBg").GetComponent<Image>();

        EventTriggerListener.Get(ImageBg.gameObject).onClick = onBgClick;
    }

    public override void setData(object data)
    {
        TipData tipData = data as TipData;

        TextName.text = tipData.name;
        // num is already a string, so any formatting of the count is done before the TipData
        // reaches this panel.
        TextNum.text = tipData.num;
        TextDesc.text = tipData.desc;
    }

    private void onBgClick(object data)
    {
        gameObject.SetActive(false);
    }
}
