/*
 * Converts between JSON text and plain Hashtable and ArrayList trees using System.Text.Json.
 * Decoding turns objects into Hashtable, arrays into ArrayList, strings into string and every
 * number into double, so callers read values through ToString or Convert.
 */
using System.Collections;
using System.Text.Json;

/// <summary>
/// JSON qua Hashtable và ArrayList
/// </summary>
public class JSON
{
    public static string JsonEncode(object json)
    {
        // A Hashtable is written as a JSON object and a string array as a JSON array.
        return JsonSerializer.Serialize(json);
    }

    /// <summary>
    /// Trả về null khi chuỗi không phải JSON
    /// </summary>
    public static object JsonDecode(string json)
    {
        try
        {
            // Read copies the whole tree into plain objects before the document is disposed.
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return Read(document.RootElement);
            }
        }
        catch (JsonException)
        {
            // Only malformed JSON is caught and returns null; a null input is not.
            return null;
        }
    }

    private static object Read(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable hash = new Hashtable();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    // When a key appears twice, the last value wins.
                    hash[property.Name] = Read(property.Value);
                }
                return hash;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    list.Add(Read(item));
                }
                return list;
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.Number:
                // Every number becomes a double: 5 becomes 5.0, whose ToString() is "5", so text
                // comparisons such as status == "1" still hold.
                return element.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}
