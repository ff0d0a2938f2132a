// Stand-in for the ShareSDK plug-in's MiniJSON: JSON text of an object, made by LitJson.
using LitJson;

namespace cn.sharesdk.unity3d
{
    public class MiniJSON
    {
        public static string jsonEncode(object json)
        {
            return JsonMapper.ToJson(json);
        }
    }
}
