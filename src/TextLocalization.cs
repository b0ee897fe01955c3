using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The text table of the current language; a key with no text reads as itself.
/// </summary>
public class TextLocalization
{
    private static TextLocalization _language;
    public static TextLocalization Language
    {
        get
        {
            if (_language == null)
                _language = new TextLocalization();
            return _language;
        }
    }

    private Dictionary<string, string> table = new Dictionary<string, string>();

    public string text(string key)
    {
        string value;
        return key != null && table.TryGetValue(key, out value) ? value : key;
    }

    /// <summary>
    /// Adds the keys of a JSON object of texts, replacing those already held.
    /// </summary>
    public void appendLanguage(string data)
    {
        foreach (var pair in JsonConvert.DeserializeObject<Dictionary<string, string>>(data))
            table[pair.Key] = pair.Value;
    }
}
