// Stand-in for the SimpleJSON library, built on System.Text.Json: read-only nodes; a missing key or index gives an empty node.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
            {
                return new JSONNode(doc.RootElement.Clone());
            }
        }
    }

    public class JSONNode
    {
        private readonly JsonElement element;

        internal JSONNode(JsonElement element)
        {
            this.element = element;
        }

        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement child;
                if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out child))
                {
                    return new JSONNode(child);
                }
                return new JSONNode(default(JsonElement));
            }
        }

        public JSONNode this[int aIndex]
        {
            get
            {
                if (element.ValueKind == JsonValueKind.Array && aIndex >= 0 && aIndex < element.GetArrayLength())
                {
                    return new JSONNode(element[aIndex]);
                }
                return new JSONNode(default(JsonElement));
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
                int n = 0;
                if (element.ValueKind == JsonValueKind.Object)
                {
                    foreach (JsonProperty p in element.EnumerateObject())
                    {
                        n++;
                    }
                }
                return n;
            }
        }

        public string Value
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.String:
                        return element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        return element.GetRawText();
                    // A JSON null gives an empty string here, while SimpleJSON's null node reports
                    // its Value as the text "null".
                    default:
                        return "";
                }
            }
        }

        public double AsDouble
        {
            get
            {
                double v;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
            }
        }

        public int AsInt { get { return (int)AsDouble; } }
    }
}
