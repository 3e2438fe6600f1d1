/*
 * Floating text message. setMsg or setColorMsg store the text and colour, and Start copies them
 * once to the child Text and destroys the object one second later, so setters only take effect if
 * called before Start.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * 用于显示飘字
 * 一秒后会自动删除
 */
public class TipsLogic : MonoBehaviour {


    private string msg;

    private Text text;

    /// <summary>
    /// Stays green unless setColorMsg supplies another colour.
    /// </summary>
    private Color color = Color.green;

    public TipsLogic()
    {
        
    }

    public void setMsg(string msg)
    {
        this.msg = msg;
    }

    public void setColorMsg(string msg, Color color)
    {
        this.msg = msg;
        this.color = color;
    }

	// Use this for initialization
	void Start () {

        text = this.transform.Find("Text").gameObject.GetComponent<Text>();

        text.text = msg;
        text.color = color;

        Destroy(gameObject, 1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
