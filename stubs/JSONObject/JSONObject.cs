// Replacement for the JSONObject library (global namespace): a JSON tree parsed by System.Text.Json.
// As in the library, a string node keeps its text as written between the quotes (escapes are not
// undone; the callers unescape it themselves) and prints it back as it is.
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

public class JSONObject
{
    enum Kind { Null, Leaf, String, Object, Array }

    Kind kind = Kind.Null;
    string raw = "null";
    readonly List<string> keys = new List<string>();
    readonly List<JSONObject> list = new List<JSONObject>();

    /// <summary>The text of a string node (null for other nodes).</summary>
    public string str;

    public JSONObject() { }

    public JSONObject(string json) : this(json, -2, false, false) { }

    /// <summary>Parses the text; text that is not JSON gives a null node.</summary>
    public JSONObject(string json, int maxDepth, bool storeExcessLevels, bool strict)
    {
        if (string.IsNullOrEmpty(json)) return;
        try
        {
            JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (JsonDocument doc = JsonDocument.Parse(json, options)) Read(doc.RootElement);
        }
        catch (JsonException)
        {
            kind = Kind.Null;
            keys.Clear();
            list.Clear();
        }
    }

    JSONObject(JsonElement e) { Read(e); }

    void Read(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                kind = Kind.Object;
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    keys.Add(p.Name);
                    list.Add(new JSONObject(p.Value));
                }
                break;
            case JsonValueKind.Array:
                kind = Kind.Array;
                foreach (JsonElement item in e.EnumerateArray()) list.Add(new JSONObject(item));
                break;
            case JsonValueKind.String:
                kind = Kind.String;
                string text = e.GetRawText();
                str = text.Substring(1, text.Length - 2);
                break;
            case JsonValueKind.Null:
                kind = Kind.Null;
                break;
            default:
                kind = Kind.Leaf;
                raw = e.GetRawText();
                break;
        }
    }

    /// <summary>The value under the name in an object node; null when there is none.</summary>
    public JSONObject GetField(string name)
    {
        if (kind != Kind.Object) return null;
        int i = keys.IndexOf(name);
        return i < 0 ? null : list[i];
    }

    /// <summary>Adds a string field; a null node becomes an object.</summary>
    public void AddField(string name, string val)
    {
        if (kind != Kind.Object)
        {
            kind = Kind.Object;
            keys.Clear();
            list.Clear();
        }
        JSONObject value = new JSONObject();
        if (val != null)
        {
            value.kind = Kind.String;
            value.str = val;
        }
        keys.Add(name);
        list.Add(value);
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        Write(sb);
        return sb.ToString();
    }

    void Write(StringBuilder sb)
    {
        switch (kind)
        {
            case Kind.Object:
                sb.Append('{');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    sb.Append('"').Append(keys[i]).Append("\":");
                    list[i].Write(sb);
                }
                sb.Append('}');
                break;
            case Kind.Array:
                sb.Append('[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    list[i].Write(sb);
                }
                sb.Append(']');
                break;
            case Kind.String:
                sb.Append('"').Append(str).Append('"');
                break;
            case Kind.Leaf:
                sb.Append(raw);
                break;
            default:
                sb.Append("null");
                break;
        }
    }
}
