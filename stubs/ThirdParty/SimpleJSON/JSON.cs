// Stand-in for SimpleJSON's JSON class: Parse reads the text with System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument document = JsonDocument.Parse(aJSON))
            {
                return JSONNode.Wrap(document.RootElement.Clone());
            }
        }
    }
}
