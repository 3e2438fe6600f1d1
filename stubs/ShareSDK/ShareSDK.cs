// Stand-in for the ShareSDK plug-in (an outside share service that can't be had): the members
// ShareSDKUtils calls. A share of content with something to share is answered as a success through
// shareHandler; empty content is answered as a failure.
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        WeChatMoments = 23
    }

    public enum ResponseState
    {
        Begin,
        Success,
        Fail,
        Cancel
    }

    public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

    public class ShareContent
    {
        public string title, url, imageUrl;
        public int shareType;

        public void SetTitle(string title) { this.title = title; }

        public void SetUrl(string url) { this.url = url; }

        public void SetImageUrl(string imageUrl) { this.imageUrl = imageUrl; }

        public void SetShareType(int shareType) { this.shareType = shareType; }
    }

    public class ShareSDK : MonoBehaviour
    {
        public EventHandler shareHandler;

        private int reqID;

        public int ShareContent(PlatformType platform, ShareContent content)
        {
            reqID++;
            Hashtable result = new Hashtable();
            ResponseState state = ResponseState.Success;
            if (string.IsNullOrEmpty(content.imageUrl) && string.IsNullOrEmpty(content.url))
            {
                state = ResponseState.Fail;
                result["error_code"] = 1;
                result["error_msg"] = "nothing to share";
            }
            Debug.Log("ShareSDK share to " + platform + ": " + state);
            if (shareHandler != null)
                shareHandler(reqID, state, platform, result);
            return reqID;
        }
    }
}
