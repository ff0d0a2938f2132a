// Stand-in for the ShareSDK plug-in's ShareContent: the fields of one share, kept by name.
using System.Collections;

namespace cn.sharesdk.unity3d
{
    public class ShareContent
    {
        readonly Hashtable shareParams = new Hashtable();

        public void SetTitle(string title)
        {
            shareParams["title"] = title;
        }

        public void SetText(string text)
        {
            shareParams["text"] = text;
        }

        public void SetUrl(string url)
        {
            shareParams["url"] = url;
        }

        public void SetImageUrl(string imageUrl)
        {
            shareParams["imageUrl"] = imageUrl;
        }

        public void SetImagePath(string imagePath)
        {
            shareParams["imagePath"] = imagePath;
        }

        // A ContentType value, as an int.
        public void SetShareType(int type)
        {
            shareParams["type"] = type;
        }

        public Hashtable GetShareParams()
        {
            return shareParams;
        }
    }
}
