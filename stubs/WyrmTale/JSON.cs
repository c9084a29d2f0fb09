// Stand-in for the WyrmTale JSON class: reads a JSON object's values by key, on System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace WyrmTale
{
	public class JSON
	{
		readonly Dictionary<string, JsonElement> fields = new Dictionary<string, JsonElement>();

		/// <summary>The object as JSON text; setting it parses the text.</summary>
		public string serialized
		{
			get { return JsonSerializer.Serialize(fields); }
			set
			{
				fields.Clear();
				using (JsonDocument doc = JsonDocument.Parse(value))
					foreach (JsonProperty p in doc.RootElement.EnumerateObject()) fields[p.Name] = p.Value.Clone();
			}
		}

		public string ToString(string fieldName)
		{
			if (!fields.TryGetValue(fieldName, out JsonElement e)) return string.Empty;
			return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
		}
		public int ToInt(string fieldName) => int.TryParse(ToString(fieldName), out int i) ? i : 0;
		public float ToFloat(string fieldName) => float.TryParse(ToString(fieldName), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : 0f;
		public bool ToBoolean(string fieldName) => ToString(fieldName) == "true";
	}
}
