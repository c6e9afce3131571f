/*
 * Collects key/value pairs in insertion order and turns them into request data, either as a
 * query-style string or as a WWWForm. With encrypt set, all pairs are packed into one JSON object
 * with string values. That JSON goes through DecryptionUtil.Encryption and is sent under the
 * single key v. Otherwise each pair becomes its own field. Both output methods log the pairs to
 * the Unity console.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
public class URLRequestData
{
    private bool encrypt;

    /// <summary>
    /// A list, so duplicate keys are kept. In the JSON path, a later duplicate overwrites the
    /// earlier one.
    /// </summary>
    private List<KeyValuePair<string, object>> data;

    public URLRequestData(bool encrypt = false)
    {
        this.encrypt = encrypt;
        data = new List<KeyValuePair<string, object>>();
    }

    public void Add(string key, object value)
    {
        data.Add(new KeyValuePair<string, object>(key, value));
    }

    public bool HasData()
    {
        return data.Count > 0;
    }

    public string GetDataString()
    {
        string text = string.Empty;
        string result = string.Empty;
        if (encrypt)
        {
            JsonData jsonData = JsonMapper.ToObject("{}");
            for (int i = 0; i < data.Count; i++)
            {
                KeyValuePair<string, object> keyValuePair = data[i];
                text = text + "[" + keyValuePair.Key + " : " + keyValuePair.Value + "] ";
                // Values are stored as strings via ToString, so a null value throws here.
                jsonData[keyValuePair.Key] = keyValuePair.Value.ToString();
            }

            // The encrypted JSON is URI-escaped and sent as the single parameter v.
            result = "v=" + System.Uri.EscapeDataString(DecryptionUtil.Encryption(jsonData.ToJson()));
        }
        else
        {
            string[] array = new string[data.Count];
            for (int j = 0; j < data.Count; j++)
            {
                KeyValuePair<string, object> keyValuePair = data[j];
                text = text + "[" + keyValuePair.Key + " : " + keyValuePair.Value + "] ";
                // Only the value is escaped, not the key. For example, the pair name and "a b"
                // becomes name=a%20b.
                array[j] = keyValuePair.Key + "=" + System.Uri.EscapeDataString(keyValuePair.Value.ToString());
            }

            // An empty list yields an empty string.
            result = string.Join("&", array);
        }

        Debug.Log("Url data : " + text);
        return result;
    }

    public WWWForm GetDataForm()
    {
        string text = string.Empty;
        WWWForm form = new WWWForm();
        if (encrypt)
        {
            JsonData jsonData = JsonMapper.ToObject("{}");
            for (int i = 0; i < data.Count; i++)
            {
                KeyValuePair<string, object> keyValuePair = data[i];
                text = text + "[" + keyValuePair.Key + " : " + keyValuePair.Value + "] ";
                jsonData[keyValuePair.Key] = keyValuePair.Value.ToString();
            }

            // Unlike GetDataString, no Uri escaping is applied to form values.
            form.AddField("v", DecryptionUtil.Encryption(jsonData.ToJson()));
        }
        else
        {
            for (int j = 0; j < data.Count; j++)
            {
                KeyValuePair<string, object> keyValuePair = data[j];
                text = text + "[" + keyValuePair.Key + " : " + keyValuePair.Value + "] ";
                form.AddField(keyValuePair.Key, keyValuePair.Value.ToString());
            }
        }

        Debug.Log("Url data : " + text);
        return form;
    }
}
