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
	}
}
