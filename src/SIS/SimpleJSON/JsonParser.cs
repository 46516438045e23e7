/*
 * Static entry point that hands a JSON string straight to JSONNode.Parse.
 */
namespace SIS.SimpleJSON
{
    public static class JsonParser
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
