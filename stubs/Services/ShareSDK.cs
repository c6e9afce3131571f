// Stand-in for ShareSDK (cn.sharesdk.unity3d), a sharing and sign-in service: a share from the platform list
// and an authorization succeed at once and are answered through the handlers.
using System.Collections;

namespace cn.sharesdk.unity3d
{
    public enum ResponseState { Begin, Success, Fail, Cancel }
    public enum PlatformType { Unknown = 0, SinaWeibo = 1, QQ = 24, WeChat = 22 }
    public enum ContentType { Auto = 0, Text = 1, Image = 2, Webpage = 4, App = 7 }

    public class ShareContent
    {
        public readonly Hashtable fields = new Hashtable();
        public void SetText(string text) { fields["text"] = text; }
        public void SetTitle(string title) { fields["title"] = title; }
        public void SetUrl(string url) { fields["url"] = url; }
        public void SetImageUrl(string url) { fields["imageUrl"] = url; }
        public void SetShareType(ContentType type) { fields["type"] = type; }
    }

    public class ShareSDK : UnityEngine.MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);
        public EventHandler shareHandler;
        public EventHandler authHandler;
        int reqID;

        public void Initialize() { }

        public int ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
        {
            // No menu is shown: the share succeeds before ShowPlatformList returns and is reported
            // for the first platform given, or for WeChat when none is given.
            shareHandler?.Invoke(++reqID, ResponseState.Success, platforms != null && platforms.Length > 0 ? platforms[0] : PlatformType.WeChat, content.fields);
            return reqID;
        }

        public int Authorize(PlatformType platform)
        {
            authHandler?.Invoke(++reqID, ResponseState.Success, platform, new Hashtable());
            return reqID;
        }
    }
}
