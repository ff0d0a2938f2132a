namespace poker.Core.Packet
{
    // The WeChat profile keys, as ShareSDK hands them over.
    public class WechatInfo
    {
        public string nickname;
        public string headimgurl;
    }
}
