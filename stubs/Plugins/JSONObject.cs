// Stand-in for the JSONObject plug-in that DataManager reads its data files with. The parsing is
// handed on to System.Text.Json; only the members DataManager calls are here.
using System.Text.Json;

public class JSONObject
{
    readonly JsonElement m_Element;

    public JSONObject(string text)
    {
        using (var doc = JsonDocument.Parse(text))
            m_Element = doc.RootElement.Clone();
    }

    JSONObject(JsonElement element)
    {
        m_Element = element;
    }

    /// <summary>The field of that name, or null.</summary>
    public JSONObject GetField(string name)
    {
        JsonElement value;
        if (m_Element.ValueKind == JsonValueKind.Object && m_Element.TryGetProperty(name, out value))
            return new JSONObject(value);
        return null;
    }

    public int Count
    {
        get { return m_Element.ValueKind == JsonValueKind.Array ? m_Element.GetArrayLength() : 0; }
    }

    public JSONObject this[int index]
    {
        get { return new JSONObject(m_Element[index]); }
    }

    public string str
    {
        get { return m_Element.ValueKind == JsonValueKind.String ? m_Element.GetString() : null; }
    }

    public long i
    {
        get { return m_Element.ValueKind == JsonValueKind.Number ? (long)m_Element.GetDouble() : 0; }
    }

    public float f
    {
        get { return m_Element.ValueKind == JsonValueKind.Number ? (float)m_Element.GetDouble() : 0; }
    }

    public static implicit operator bool(JSONObject o)
    {
        return o != null;
    }
}
