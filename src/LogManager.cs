/*
 * Sends messages and errors to a remote log endpoint as a GET query string built from device, user
 * and app-version fields. The endpoint comes from the GAME_LOG_URL environment variable, with a
 * built-in default. Log and LogError have empty bodies, so postMsg only sends the message
 * remotely.
 */
using UnityEngine;

public class LogManager {
    public static readonly string LOG_URL = System.Environment.GetEnvironmentVariable("GAME_LOG_URL") ?? "http://logs.example/logstores/app_error/track";
    private static LogManager _instance = null;
    public static LogManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LogManager();
            }
            return _instance;
        }
    }

    public void postError(string logString, string stackTrace)
    {
        // Carriage returns and newlines become !0! before escaping, which keeps the trace on one
        // line; the result is appended as a ready-made query parameter.
        postInfo(logString, "stackTrace="+WWW.EscapeURL(stackTrace.Replace("\r","!0!").Replace("\n", "!0!"))); 
    }


    public void postMsg(string msg)
    {
        postInfo(msg);
        Log(msg);
    }

    private void postInfo(string msg, string externalInfo=null)
    {
        // Every value is URL-escaped; building the string reads GameManager's userModel, so the
        // game manager must already exist.
        string param = "deviceName=" + WWW.EscapeURL(SystemInfo.deviceName)
            + "&deviceType=" + WWW.EscapeURL(SystemInfo.deviceType.ToString())
            + "&os=" + WWW.EscapeURL(SystemInfo.operatingSystem)
            + "&username=" + WWW.EscapeURL(GameManager.instance.userModel.name)
            + "&version=" + WWW.EscapeURL(Application.version)
            + "&createRoleVersion=" + WWW.EscapeURL(GameManager.instance.userModel.createRoleVersion)
            + "&msg=" + WWW.EscapeURL(msg);
        if (externalInfo != null)
        {
            param += "&" + externalInfo;
        }

        string url = LOG_URL + "?APIVersion=0.6.0" + "&" + param;
        getUrl(url);
    }

    public void LogError(string error)
    {
    }

    public void Log(string msg)
    {
    }

    private void getUrl(string url)
    {
        // The request starts when the object is constructed; nothing keeps it, so no response is
        // read.
        WWW www = new WWW(url);
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
