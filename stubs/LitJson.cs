// Replacement for LitJson: JsonMapper.ToObject gives a JsonData read through System.Text.Json.
using System.Text.Json;

namespace LitJson
{
    public class JsonData
    {
        readonly JsonElement element;
        internal JsonData(JsonElement element) { this.element = element; }
        public JsonData this[string prop] { get { return new JsonData(element.GetProperty(prop)); } }
        /// <summary>
        /// Objects and arrays give raw JSON here, not LitJson's placeholder words.
        /// </summary>
        public override string ToString() { return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText(); }
    }

    public static class JsonMapper
    {
        public static JsonData ToObject(string json) { return new JsonData(JsonDocument.Parse(json).RootElement); }
    }
}
