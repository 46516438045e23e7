// Stand-in for the JSON helpers of the Simple IAP System package (SIS.MiniJson, SIS.SimpleJSON):
// they hand on to Newtonsoft.Json.
using System.Collections;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SIS
{
    public class MiniJson
    {
        public static string JsonEncode(object json) => JsonConvert.SerializeObject(json);
        /// <summary>
        /// Bad JSON throws here; MiniJson returns null instead.
        /// </summary>
        public static object JsonDecode(string json) => Plain(JToken.Parse(json));
        static object Plain(JToken t)
        {
            switch (t)
            {
                case JObject o: { var h = new Hashtable(); foreach (var p in o.Properties()) h[p.Name] = Plain(p.Value); return h; }
                case JArray a: return new ArrayList(a.Select(Plain).ToList());
                case JValue v: return v.Value;
                default: return null;
            }
        }
    }
}

namespace SIS.SimpleJSON
{
    public class JSONNode
    {
        readonly JToken token;
        JSONNode(JToken token) { this.token = token; }
        public static JSONNode Parse(string aJSON) => new JSONNode(JToken.Parse(aJSON));
        public JSONNode this[string key] => new JSONNode(token[key]);
        public JSONNode this[int index] => new JSONNode(token[index]);
        public string Value => token?.ToString();
        public override string ToString() => token?.ToString(Formatting.None);
    }
}
