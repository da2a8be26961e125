// Stand-in for SimpleJSON's JSONNode, JSONObject and JSONArray: nodes over System.Text.Json elements.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        protected readonly JsonElement element;

        internal JSONNode(JsonElement element)
        {
            this.element = element;
        }

        internal static JSONNode Wrap(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object: return new JSONObject(element);
                case JsonValueKind.Array: return new JSONArray(element);
                default: return new JSONNode(element);
            }
        }

        /// <summary>The member's node, or null when there is no such member.</summary>
        public JSONNode this[string aKey]
        {
            // Read-only here, unlike SimpleJSON, whose indexers can also set members.
            get
            {
                JsonElement member;
                if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out member))
                {
                    return Wrap(member);
                }
                // A missing member gives null in this stub, unlike SimpleJSON, which returns a
                // placeholder node that compares equal to null and adds the member once a value is
                // assigned to it.
                return null;
            }
        }

        /// <summary>The array item's node, or null when out of range.</summary>
        public JSONNode this[int aIndex]
        {
            get
            {
                if (element.ValueKind == JsonValueKind.Array && aIndex >= 0 && aIndex < element.GetArrayLength())
                {
                    return Wrap(element[aIndex]);
                }
                // Out of range also gives null here, where SimpleJSON returns the same kind of
                // placeholder node.
                return null;
            }
        }

        public int Count
        {
            get
            {
                if (element.ValueKind == JsonValueKind.Array)
                {
                    return element.GetArrayLength();
                }
                int count = 0;
                if (element.ValueKind == JsonValueKind.Object)
                {
                    foreach (JsonProperty member in element.EnumerateObject())
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>A string's text without quotes, a number's or bool's text; "" for objects and arrays.</summary>
        public string Value
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.String: return element.GetString();
                    case JsonValueKind.Object:
                    case JsonValueKind.Array: return "";
                    default: return element.GetRawText();
                }
            }
        }

        public JSONObject AsObject
        {
            get { return this as JSONObject; }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        /// <summary>The node's JSON text: a string comes with its quotes.</summary>
        public override string ToString()
        {
            return element.GetRawText();
        }

        public static implicit operator string(JSONNode d)
        {
            return d is null ? null : d.Value;
        }
    }

    public class JSONObject : JSONNode
    {
        internal JSONObject(JsonElement element) : base(element)
        {
        }
    }

    public class JSONArray : JSONNode
    {
        internal JSONArray(JsonElement element) : base(element)
        {
        }
    }
}
