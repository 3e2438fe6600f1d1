/*
 * Redeems a code typed into the panel. The confirm button starts a coroutine that signs the code
 * and player name with a shared key, requests the gift from the server and passes the reply to
 * addGift. addGift turns away error replies and parses the JSON reply. It then recomputes an
 * uppercase MD5 over the money, pack text, sid, key and timestamp, and drops the reply if the
 * signature differs or the server time has passed the timestamp by more than 10. Only then does it
 * grant diamonds, pack contents and a sid-specific purchase. initComponent must run before any
 * click, since it finds the input field and wires both listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelCDKey : PanelBase
{
    /// <summary>
    /// Appended last to both the request signature and the reply check, so the server must use the
    /// same value or every reply fails the sign comparison.
    /// </summary>
    public static string KEY_CDKEY = "YOUR_CDKEY_SECRET";

    private InputField InputFieldCDKey = null;

    private Button ButtonClose = null;
    private Button ButtonSure = null;
    

    public override void initComponent()
    {
        // Children are found by exact name; if one is missing, Find returns null and the chained
        // GetComponent call throws.
        InputFieldCDKey = transform.Find("InputFieldCDKey").GetComponent<InputField>();
        ButtonClose = transform.Find("ButtonClose").GetComponent<Button>();
        ButtonSure = transform.Find("ButtonSure").GetComponent<Button>();
        
        ButtonClose.onClick.AddListener(delegate () { onButtonCloseClick(); });
        ButtonSure.onClick.AddListener(delegate () { onButtonSureClick(); });
    }

    private void onButtonCloseClick()
    {
        gameObject.SetActive(false);
    }

    private void onButtonSureClick()
    {
        StartCoroutine(getCDKeyGift());
    }

    IEnumerator getCDKeyGift()
    {
        // The signed text is code, then name, then key, joined with no separators, since
        // string.Empty adds nothing; the hex sign needs no URL escaping.
        string sign = Md5(InputFieldCDKey.text + string.Empty + GameManager.instance.userModel.name + KEY_CDKEY);
        LogManager.instance.Log("sign:" + sign);
        WWW www = new WWW(Main.API_URL + "getCDKeyGift.php?code=" + WWW.EscapeURL(InputFieldCDKey.text) + "&name=" + WWW.EscapeURL(GameManager.instance.userModel.name) + "&sign=" + sign);
        yield return www;
        // Only transport errors land here; server-side failures come back as text and are handled
        // in addGift.
        if (www.error != null)
        {
            GameManager.instance.viewManager.showTips("错误:" + www.error);
        }
        else
        {
            addGift(www.text);
        }
    }

    private void addGift(string text)
    {
        LogManager.instance.Log("text:" + text);
        if (text == null)
        {
            GameManager.instance.viewManager.showTips("???");
            return;
        }
        // Substring(6) removes the six-character prefix "error:" so only the message is shown.
        if (text.StartsWith("error:"))
        {
            GameManager.instance.viewManager.showTips(text.Substring(6));
            return;
        }
        JsonData o = JsonMapper.ToObject(text);
        // Each field is read as a JSON string; money and timestamp are then parsed from that text.
        string sign = (string)o["sidid"];

        string remain = (string)o["pfdfdk"];
        int money = int.Parse((string)o["edkdk"]);
        string ownProvideSid = (string)o["dkee"];

        long timestamp = long.Parse((string)o["fdfd333"]);

        LogManager.instance.Log("sign:" + sign);
        LogManager.instance.Log("money:" + money);
        LogManager.instance.Log("packs:" + remain);
        LogManager.instance.Log("timestamp:" + timestamp);

        // The field order must match the server: money, packs, sid, key, timestamp. For example,
        // money 100, empty packs and sid vip1001 with timestamp 1700 hash "100vip1001" + key +
        // "1700".
        string checkSign = Md5(money + string.Empty + remain + string.Empty + ownProvideSid + KEY_CDKEY + timestamp);
        LogManager.instance.Log("checkSign:" + checkSign);
        // Md5 returns uppercase hex, so the received sign is upper-cased before comparing.
        if (!sign.ToUpper().Equals(checkSign))
        {
            GameManager.instance.viewManager.showTips("?");
            return;
        }
        // With timestamp 1000, a serverTime of 1010 passes and 1011 is rejected.
        if (TimeUtils.instance.serverTime > timestamp + 10)
        {
            GameManager.instance.viewManager.showTips("??");
            return;
        }

        if (money > 0)
        {
            GameManager.instance.userModel.addMoney(money, true);
            GameManager.instance.viewManager.showTips("获得" + money + "钻石!");
        }
        // An empty string means there is nothing of that kind to grant.
        if (string.Empty != remain)
        {
            bool isBatch = false;
            GameManager.instance.userModel.addPackContent(remain, out isBatch, null);
        }
        if (string.Empty != ownProvideSid)
        {
            if (ownProvideSid == "vip1001")
            {
                PayManager.instance.onPayForVip();
            }
            else if (ownProvideSid == "svip1001")
            {
                PayManager.instance.onPayForSVip();
            }
            else if (ownProvideSid == string.Empty + 900001)
            {
                GameManager.instance.userModel.addChargePack(900001);
            }
            else if (ownProvideSid == string.Empty + 900002)
            {
                GameManager.instance.userModel.addChargePack(900002);
            }
            else if (ownProvideSid == string.Empty + 900003)
            {
                GameManager.instance.userModel.addChargePack(900003);
            }
            else 
            {
                // Any other sid must be an integer shop id, or int.Parse throws.
                int id = int.Parse(ownProvideSid);
                PayManager.instance.onPayForShopCharge(id);
            }
        }
    }

    /// <summary>
    /// MD5的字符串加密
    /// </summary>
    public static string Md5(string str)
    {
        byte[] bytes = Encoding.Default.GetBytes(str);
        byte[] md5Data = System.Security.Cryptography.MD5.Create().ComputeHash(bytes);

        StringBuilder sb = new StringBuilder();
        // Each byte becomes two uppercase hex digits, so the 16-byte digest yields 32 characters.
        foreach (var t in md5Data)
        {
            sb.Append(t.ToString("X2"));
        }

        return sb.ToString();
    }

    private static string UserMd5(string str)
    {
        string cl = str;
        string pwd = "";
        MD5 md5 = MD5.Create();//实例化一个md5对像
        // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　
        byte[] s = md5.ComputeHash(Encoding.UTF8.GetBytes(cl));
        for (int i = 0; i < s.Length; i++)
        {
            // 将得到的字符串使用十六进制类型格式。格式后的字符是小写的字母，如果使用大写（X）则格式后的字符是大写字符 
            pwd = pwd + s[i].ToString("x2");
        }
        return pwd;
    }
}
