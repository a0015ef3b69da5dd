/*
 * Stand-in for the SimpleJSON library, which no package registry serves. Parsing is handed to
 * System.Text.Json. As in the library, a key that an object lacks gives a node that compares equal
 * to null yet can still be read (empty Value, Count 0), while a key or index asked of a plain value
 * gives a real null.
 */
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonElement element; // Undefined for a missing key

        JSONNode(JsonElement element) { this.element = element; }

        public static JSONNode Parse(string json) => new JSONNode(JsonDocument.Parse(json).RootElement.Clone());

        public JSONNode this[string key] => element.ValueKind switch
        {
            JsonValueKind.Object => new JSONNode(element.TryGetProperty(key, out JsonElement lValue) ? lValue : default),
            JsonValueKind.Undefined => this,
            _ => null,
        };

        public JSONNode this[int index] => element.ValueKind switch
        {
            JsonValueKind.Array => new JSONNode(index >= 0 && index < Count ? element[index] : default),
            JsonValueKind.Undefined => this,
            _ => null,
        };

        public int Count => element.ValueKind switch
        {
            JsonValueKind.Array => element.GetArrayLength(),
            JsonValueKind.Object => element.EnumerateObject().Count(),
            _ => 0,
        };

        public string Value => element.ValueKind switch
        {
            JsonValueKind.String => element.GetString(),
            JsonValueKind.Number or JsonValueKind.True or JsonValueKind.False => element.GetRawText(),
            JsonValueKind.Null => "null",
            _ => "",
        };

        public bool AsBool => bool.TryParse(Value, out bool lValue) ? lValue : !string.IsNullOrEmpty(Value);
        public double AsDouble => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double lValue) ? lValue : 0.0;
        public float AsFloat => (float)AsDouble;
        public int AsInt => (int)AsDouble;

        public static implicit operator string(JSONNode node) => node == null ? null : node.Value;

        static bool IsNull(object o) => o is null || o is JSONNode n && n.element.ValueKind is JsonValueKind.Undefined or JsonValueKind.Null;
        public static bool operator ==(JSONNode a, object b) => ReferenceEquals(a, b) || IsNull(a) && IsNull(b);
        public static bool operator !=(JSONNode a, object b) => !(a == b);
        public override bool Equals(object obj) => this == obj;
        public override int GetHashCode() => element.GetHashCode();
    }
}
