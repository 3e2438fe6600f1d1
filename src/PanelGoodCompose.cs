/*
 * Panel for combining several of one good into a single unit of its composeGood. setGood stores
 * the item and refresh shows source and target and recomputes the limit. The plus and minus
 * buttons and the typed text each keep curComposeNum within 0 to maxComposeNum. Compose sends
 * curComposeNum to the user model, then refresh recomputes everything from the new count.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelGoodCompose : MonoBehaviour
{
    Image ImageGoodSrc;
    Text TextName;
    Button ButtonClose;
    Button ButtonCompose;

    Image ImageGoodDst;
    Text TextNameSrc;
    Text TextNameDst;

    Button ButtonAdd;
    Button ButtonMinu;
    InputField InputNum;


    public void initComponent()
    {

        TextName = transform.Find("TextName").GetComponent<Text>();
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        ButtonCompose = transform.Find("ButtonCompose").GetComponent<Button>();

        ImageGoodSrc = transform.Find("ImageGoodSrc").GetComponent<Image>();
        TextNameSrc = transform.Find("TextNameSrc").GetComponent<Text>();

        ImageGoodDst = transform.Find("ImageGoodDst").GetComponent<Image>();
        TextNameDst = transform.Find("TextNameDst").GetComponent<Text>();

        ButtonAdd = transform.Find("ButtonAdd").GetComponent<Button>();
        ButtonMinu = transform.Find("ButtonMinu").GetComponent<Button>();
        InputNum = transform.Find("InputNum").GetComponent<InputField>();
        
        ButtonClose.onClick.AddListener(delegate { onButtonCloseClick(); });
        ButtonCompose.onClick.AddListener(delegate { onButtonComposeClick(); });
        ButtonAdd.onClick.AddListener(delegate { onButtonAddClick(); });
        ButtonMinu.onClick.AddListener(delegate { onButtonMinuClick(); });

        InputNum.onEndEdit.AddListener(onInputEndEdit);
        InputNum.onValueChange.AddListener(onInputValueChange);
    }

    /// <summary>
    /// Unparsable text, such as an empty field, letters or a number beyond int range, keeps the
    /// previous value before clamping. With a maximum of 3, "7" becomes 3, "-2" becomes 0 and "abc"
    /// keeps the old value; the clamped number is written back into the field.
    /// </summary>
    void onInputEndEdit(string value)
    {
        int num;
        if (!int.TryParse(value, out num))
        {
            num = curComposeNum;
        }

        if (num < 0)
        {
            num = 0;
        }else if(num > maxComposeNum)
        {
            num = maxComposeNum;
        }
        curComposeNum = num;
        refreshComposeNum();
    }

    void onInputValueChange(string value)
    {
        LogManager.instance.Log("onInputValueChange:" + value);
    }
    UserModel.SysGood item;
    public void setGood(UserModel.SysGood item)
    {
        this.item = item;
        refresh();
    }

    int curComposeNum;
    /// <summary>
    /// Number of results, not of source items, that the current stock allows.
    /// </summary>
    int maxComposeNum;
    void refresh()
    {
        ImageGoodSrc.sprite = AssetsManager.instance.getSprite("goods.bundle", item.image);
        TextNameSrc.text = item.name;


        TextName.text = item.composeNum + " 合 1";

        ImageGoodDst.sprite = AssetsManager.instance.getSprite("goods.bundle", item.composeGood.image);
        TextNameDst.text = item.composeGood.name;

        // Integer division, so composeNum must be nonzero: 11 items at 3 per result gives 3, and
        // the 2 left over are ignored.
        maxComposeNum = item.count / item.composeNum;

        // Reset to the maximum on every refresh, including after each compose.
        curComposeNum = maxComposeNum;

        refreshComposeNum();
    }

    void refreshComposeNum()
    {
        InputNum.text = string.Empty + curComposeNum;
    }

    void onButtonCloseClick()
    {
        this.gameObject.SetActive(false);
    }
    void onButtonComposeClick()
    {
        // curComposeNum counts results to make and may be 0 when the stock is too small.
        GameManager.instance.userModel.composeGood(item, curComposeNum);
        refresh();
    }

    void onButtonAddClick()
    {
        curComposeNum++;

        if (curComposeNum > maxComposeNum)
        {
            curComposeNum = maxComposeNum;
        }
        refreshComposeNum();
    }

    void onButtonMinuClick()
    {
        curComposeNum--;
        if (curComposeNum < 0)
        {
            curComposeNum = 0;
        }
        refreshComposeNum();
    }

    void Start()
    {

    }


    void Update()
    {

    }
}
