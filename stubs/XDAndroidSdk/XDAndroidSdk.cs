// Stand-in for the payment SDK's Java class com.xd.android.XDAndroidSdkManager (an outside billing
// service that can't be had): it answers sdkInit, sdkLogin and sdkPay through the Unity stand-in's
// Android bridge, on the next frame, as the SDK's message OnGameSdkCallback to the GameObject
// "Game" with the json {type: 1 init | 2 login | 4 pay, state: 0 success | 1 failure, msg}.
// Init and login succeed; every purchase is answered unpaid. Only a test's own code may set Paid.
using LitJson;
using UnityEngine;

public static class XDAndroidSdk
{
    const string ClassName = "com.xd.android.XDAndroidSdkManager";

    // Set only by a test's own call: purchases are then answered paid.
    public static bool Paid;

    public static void Register()
    {
        AndroidJavaClass.Register(ClassName, Call);
    }

    static object Call(string member, object[] args)
    {
        if (member == "sdkInit")
            Answer(1, 0, "");
        else if (member == "sdkLogin")
            Answer(2, 0, "");
        else if (member == "sdkPay")
        {
            Debug.Log("XDAndroidSdk sdkPay " + (args != null && args.Length > 0 ? args[0] : null));
            if (Paid)
                Answer(4, 0, "paid");
            else
                Answer(4, 1, "no payment service here: unpaid");
        }
        else
            Debug.Log("XDAndroidSdk: no member " + member);
        return null;
    }

    static void Answer(int type, int state, string msg)
    {
        JsonData json = new JsonData();
        json["type"] = type;
        json["state"] = state;
        json["msg"] = msg;
        string text = json.ToJson();
        UnityHost.Post(() => UnityHost.SendMessage("Game", "OnGameSdkCallback", text));
    }
}
