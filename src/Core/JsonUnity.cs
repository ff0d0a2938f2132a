using LitJson;

namespace poker.Core.Packet
{
    public static class JsonUnity
    {
        const string EndMarker = "<!--ENDSOCKET-->";

        // Writes the public fields of the value's runtime type (or a Hashtable's keys); enums as numbers.
        public static string JsonUnityEncode(object value)
        {
            return JsonMapper.ToJson(value);
        }

        // Reads one JSON object, cut at the socket end marker; keys T does not have are skipped.
        public static T JsonUnityDecode<T>(string json)
        {
            string text = json;
            int end = text.IndexOf(EndMarker);
            if (end >= 0)
            {
                text = text.Substring(0, end);
            }
            text = text.Trim('\0', ' ', '\t', '\r', '\n');

            JsonReader reader = new JsonReader(text);
            reader.SkipNonMembers = true;
            return JsonMapper.ToObject<T>(reader);
        }
    }
}
