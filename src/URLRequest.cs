/*
 * Sends a form to a URL and passes the parsed JSON reply to a callback. Each request gets its own
 * GameObject, whose coroutine sends the data either as a POST form or as a GET query string. After
 * the reply arrives, the coroutine destroys that object and then calls the callback. A network
 * error or an unreadable reply gives the callback an empty JsonData, never null. DateUtil turns a
 * Unix-seconds string into local time, and DecryptionUtil Base64-encodes what Auxiliary.Encrypt
 * returns.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// 网络请求: 发送表单, 以返回的 Json 回调 (请求失败时为空对象)
/// </summary>
public class URLRequest : MonoBehaviour
{
    public enum Method { GET, POST }

    public delegate void URLRequestJsonCallBackDelegate(JsonData jsonData);

    public static URLRequest CreateURLRequest(string url, URLRequestData data, URLRequestJsonCallBackDelegate callback, Method method)
    {
        URLRequest request = new GameObject("URLRequest").AddComponent<URLRequest>();
        request.StartCoroutine(request.IRequest(url, data, callback, method));
        return request;
    }

    private IEnumerator IRequest(string url, URLRequestData data, URLRequestJsonCallBackDelegate callback, Method method)
    {
        WWW www;
        if (method == Method.POST)
            www = new WWW(url, data.GetDataForm());
        else
            www = new WWW(data.HasData() ? url + "?" + data.GetDataString() : url);
        yield return www;

        JsonData jsonData = new JsonData();
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log("Url answer : " + www.text);
            try { jsonData = JsonMapper.ToObject(www.text); }
            catch (Exception e) { Debug.Log("Url answer unreadable : " + e.Message); }
        }
        else
        {
            Debug.Log("Url error : " + www.error);
        }
        www.Dispose();
        // Unity destroys the object at the end of the frame, so the callback below still runs.
        Destroy(gameObject);
        if (callback != null) callback(jsonData);
    }
}

/// <summary>
/// 时间: 服务器时间为 Unix 秒
/// </summary>
public static class DateUtil
{
    public static DateTime GetTime(string timeStamp)
    {
        // The quotes are trimmed so that a JSON string's raw text, such as "60" with its quotes,
        // still parses.
        return DateTimeOffset.FromUnixTimeSeconds(long.Parse(timeStamp.Trim('"'))).LocalDateTime;
    }
}

/// <summary>
/// 加密请求数据: DES 后 Base64
/// </summary>
public static class DecryptionUtil
{
    public static string Encryption(string str)
    {
        return Convert.ToBase64String(Auxiliary.Encrypt(str));
    }
}
