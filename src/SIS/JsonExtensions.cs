/*
 * Extension methods that hand Hashtables and string dictionaries to MiniJson for encoding, and
 * JSON strings to MiniJson for decoding.
 */
using System.Collections;
using System.Collections.Generic;

namespace SIS
{
    public static class JsonExtensions
    {
        public static string toJson(this Hashtable obj)
        {
            return MiniJson.JsonEncode(obj);
        }

        public static string toJson(this Dictionary<string, string> obj)
        {
            return MiniJson.JsonEncode(obj);
        }

        public static ArrayList arrayListFromJson(this string json)
        {
            // The as cast returns null when the decoded value is not an ArrayList.
            return MiniJson.JsonDecode(json) as ArrayList;
        }

        public static Hashtable hashtableFromJson(this string json)
        {
            // The as cast returns null when the decoded value is not a Hashtable.
            return MiniJson.JsonDecode(json) as Hashtable;
        }
    }
}
