/*
 * Shows one user currency amount on a UI row and opens the shop when the row's add button is
 * pressed. initComponent chooses gold or money, wires the button and subscribes to user-info
 * change events, so the text is rewritten each time that event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttriLogic : MonoBehaviour {

    private const int ATTRI_MONEY = 1;
    private const int ATTRI_GOLD = 2;

    public Text TextNum;
    private int attri;
    public Button ButtonAdd;

    public AttriLogic()
	{
	}

    public void initComponent(int attri)
    {
        // attri must be set before refresh runs at the end of this method, because refresh reads
        // it to pick which value to show.
        this.attri = attri;
        TextNum = this.transform.Find("TextNum").gameObject.GetComponent<Text>();

        ButtonAdd = transform.Find("ButtonAdd").gameObject.GetComponent<Button>();

        ButtonAdd.onClick.AddListener(delegate() {
            onButtonAddClick();
        });

        EventsMgr.instance.AttachEvent(GameEvents.USER_INFO_CHANGE, onUserInfoChange);
        refresh();
    }

    private void onButtonAddClick()
    {
        // Gold opens the shop with argument 2 and money with argument 3; any other attri does
        // nothing here, and refresh leaves the text unchanged for it.
        if (attri == ATTRI_GOLD)
        {
            GameManager.instance.viewManager.showShop(2);
        }else if( attri == ATTRI_MONEY){
            GameManager.instance.viewManager.showShop(3);
        }
    }

    private void onUserInfoChange(object data)
    {
        refresh();
    }

    private void refresh(){
        if (attri == ATTRI_GOLD)
        {
            TextNum.text = "" + GameManager.instance.userModel.gold;
        }
        else if (attri == ATTRI_MONEY)
        {
            TextNum.text = "" + GameManager.instance.userModel.money;
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
