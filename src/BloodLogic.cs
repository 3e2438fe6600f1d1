/*
 * Floating text that appears after a delay, plays its animation and destroys its own object 0.9
 * seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class BloodLogic : MonoBehaviour {

    string msg;
    Animation anim;
    Text text;

    /// <summary>
    /// Text and Animation are looked up on first use. A delay of 0 is replaced by Range(1000, 3000)
    /// on ints, giving 1000 to 2999, scaled by Constants.ONE_WAN_F; only a negative delay shows the
    /// text at once.
    /// </summary>
    public void setMsg(string msg, float delay = 0f)
    {
        if (null == text)
        {
            text = transform.Find("Text").gameObject.GetComponent<Text>();
            anim = text.GetComponent<Animation>();
        }
        text.text = msg;
        this.msg = msg;

        text.gameObject.SetActive(false);

        anim.Stop();

        if (delay == 0f)
        {
            delay = UnityEngine.Random.Range(1000, 3000) * Constants.ONE_WAN_F;
        }

        if (0 >= delay)
        {
            onPlayBlood();
        }
        else
        {
            Invoke("onPlayBlood", delay);
        }
    }

    /// <summary>
    /// Does the same lazy lookup, so it can be called before setMsg.
    /// </summary>
    public void setColor(Color color)
    {
        if (null == text)
        {
            text = transform.Find("Text").gameObject.GetComponent<Text>();
            anim = text.GetComponent<Animation>();
        }

        text.color = color;        
    }

    void onPlayBlood()
    {
        text.gameObject.SetActive(true);
        anim.Play();

        Destroy(gameObject, 0.9f);
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
