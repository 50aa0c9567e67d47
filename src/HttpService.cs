using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

//------网络请求回调: success 是否成功, data 返回内容（失败时为空串）
public delegate void HttpCallback(bool success, string data);

//------网络服务
// Requests run as a Task on a background thread; a coroutine waits for it, so the callback is
// always made on the game's main thread.
public class HttpService : MonoBehaviour
{
    #region 字段定义
    private static HttpService _instance;
    // One client for every request; it honours the usual http_proxy settings.
    private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
    #endregion

    #region 公共方法
    //------单例，第一次使用时创建
    public static HttpService Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = new GameObject("HttpService").AddComponent<HttpService>();
            }
            return _instance;
        }
    }

    //------异步GET
    public void AsyncGet(string url, HttpCallback callback)
    {
        StartCoroutine(GetRoutine(url, callback));
    }
    #endregion

    #region 私有方法
    private IEnumerator GetRoutine(string url, HttpCallback callback)
    {
        Task<string> task = Get(url);
        while (!task.IsCompleted)
        {
            yield return null;
        }
        string data = task.Result;
        if (null != callback)
        {
            callback(null != data, data ?? string.Empty);
        }
    }

    //------返回内容，任何失败（非成功状态、异常、超时）返回 null
    private static async Task<string> Get(string url)
    {
        try
        {
            using (HttpResponseMessage response = await _client.GetAsync(url).ConfigureAwait(false))
            {
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }
        catch (Exception)
        {
            return null;
        }
    }
    #endregion
}
