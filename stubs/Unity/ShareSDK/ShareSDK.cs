// Stand-in for the ShareSDK plug-in's ShareSDK component (WeChat sign-in and sharing): keeps the handlers and the last shared content; nothing signs in or shares.
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler authHandler;
        public EventHandler showUserHandler;
        public EventHandler shareHandler;

        int lastReqID;

        // The content of the last share request: nothing is shared, so this is what the user would see.
        public ShareContent lastShared;

        // Each request gets a new id. No request is sent, so no handler is ever called back.
        public int GetUserInfo(PlatformType type)
        {
            return ++lastReqID;
        }

        public int ShareContent(PlatformType platform, ShareContent content)
        {
            lastShared = content;
            return ++lastReqID;
        }

        public int ShowShareContentEditor(PlatformType platform, ShareContent content)
        {
            return ++lastReqID;
        }

        public void CancelAuthorize(PlatformType platform)
        {
        }
    }
}
