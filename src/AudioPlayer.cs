/*
 * Loads a fixed set of sound files from local paths into a cache keyed by name, and exposes them
 * through getters and a static instance. loadClips is a coroutine that first walks the three named
 * files and then skill_1.wav to skill_16.wav. It waits on each WWW request in turn, stores each
 * success under the file name without its extension, and logs each failure. After every file has
 * been tried, whatever the outcome, the OnClipsLoadedHandle callback fires once if it is set. The
 * getters return null for any key that was not loaded, so callers must handle a missing clip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 
using System.IO;


public class AudioPlayer : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so AudioPlayer.instance stays null until this component's Start has run.
    /// </summary>
    private static AudioPlayer _instance = null;

    public delegate void OnClipsLoaded();
    private OnClipsLoaded _OnClipsLoadedHandle;

    /// <summary>
    /// Keys are file names without their extension: "bgm_boss.ogg" is stored as "bgm_boss" and
    /// "skill_3.wav" as "skill_3".
    /// </summary>
    private Dictionary<string, AudioClip> _audioDic = new Dictionary<string, AudioClip>();

    public AudioClip bgmNormal
    {
        get
        {
            if( _audioDic.ContainsKey("bgm_normal") )
            {
                return _audioDic["bgm_normal"];
            }
            return null; 
        }
    }

    public AudioClip bgmBoss
    {
        get
        { 
            if( _audioDic.ContainsKey("bgm_boss") )
            {
                return _audioDic["bgm_boss"];
            }
            return null;
        }
    }

    public AudioClip upgrade
    {
        get
        { 
            if( _audioDic.ContainsKey("normal_attack") )
            {
                return _audioDic["normal_attack"];
            }
            return null;
        }
    }

    public AudioClip normalAttack
    {
        get
        {
            if( _audioDic.ContainsKey("normal_attack") )
            {
                return _audioDic["normal_attack"];
            }
            return null;
        }
    }

    /// <summary>
    /// Builds the key from the id, so only ids 1 to 16 can match what loadClips stores; any other
    /// id, or a skill file that failed to load, yields null.
    /// </summary>
    public AudioClip getSkillClip(int id)
    {
        if( _audioDic.ContainsKey( "skill_" + id ) )
        {
            return _audioDic["skill_" + id];
        }
        return null;
    }

    public static AudioPlayer instance
    {
        get
        {
            return _instance;
        }
    }

    // Use this for initialization
    void Start()
    {
        _instance = this;
    }

    public OnClipsLoaded OnClipsLoadedHandle
    {
        get
        {
            return _OnClipsLoadedHandle;
        }
        set
        {
            _OnClipsLoadedHandle = value;
        }
    }

    /// <summary>
    /// Loaded first and in this order. Each name also sets the cache key and the clip name, so
    /// renaming a file here changes which getter finds it.
    /// </summary>
    string[] audioFileAry = { "normal_attack.wav", "bgm_boss.ogg", "bgm_normal.ogg"};

    public IEnumerator loadClips()
    {
        int len = audioFileAry.Length;
        string fileName = null;
        string fileNameWithoutExtension = null;

        for (int i = 0; i < len; ++i)
        {
            fileName = audioFileAry[i];
            WWW www = new WWW("file://" + VersionManager.instance.getFilePath(fileName));
            // Suspends the coroutine until the request completes, so files load one at a time and
            // in order.
            yield return www;
            if (www.error == null)
            {
                fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
                LogManager.instance.Log("下载完成:"+fileName);
                AudioClip audioClip = www.GetAudioClipCompressed();
                audioClip.name = fileName;
                // Dictionary.Add throws on an existing key, so a second run of loadClips on the
                // same instance stops at the first clip that loads again.
                _audioDic.Add(fileNameWithoutExtension, audioClip);
            } 
            else
            {
                LogManager.instance.Log("www.error STR:" + www.error);
                LogManager.instance.Log("www.error URL:" + www.url);    
                LogManager.instance.postMsg("loadClips www.error URL: "+www.url);         
            } 
            // Disposed on both the success and error paths, so each request is released before the
            // next file is requested.
            www.Dispose();
            www = null;
        }


        for (int i = 1; i <= 16; ++i)
        {
            fileName = "skill_" + i + ".wav";
            fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
            WWW www = new WWW("file://" + VersionManager.instance.getFilePath(fileName));
            yield return www;
            if (www.error == null)
            {
                LogManager.instance.Log("下载完成:"+fileName);
                AudioClip audioClip = www.GetAudioClipCompressed();
                audioClip.name = fileName;
                _audioDic.Add(fileNameWithoutExtension, audioClip);
            } 
            else
            {
                LogManager.instance.Log("www.error STR:" + www.error);
                LogManager.instance.Log("www.error URL:" + www.url);           
                LogManager.instance.postMsg("loadClips www.error URL: "+www.url);  
            } 
            www.Dispose();
            www = null;
        }

        // Reached after all nineteen attempts even if some failed, so the callback signals that
        // loading has finished, not that it succeeded.
        if (_OnClipsLoadedHandle != null)
        {
            _OnClipsLoadedHandle();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
