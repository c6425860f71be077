/*
 * Reports launch data to a stats server: a device report and a login report on every launch, plus
 * a visitor report on the first launch only. Init gathers the device id, platform code and
 * first-launch flag on the calling thread. It then hands the blocking POSTs to a background thread
 * so entering the game is not held up. Each report goes through CreatePostHttpResponse, which
 * encodes the parameters as a JSON object, Base64-encodes it and posts it, logging network
 * failures rather than throwing them.
 */
using AlnoLor.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using UnityEngine;

class RGSDK
{
    private const string SAVE_KEY = "RGSDK";
    private static readonly string DefaultUserAgent = "RGSDK_LT";

	private bool _isFirst;
	private string _gameName;
    private int _gameId;
    private string _uniqId;
	private string _deviceType;
	private string _channelId;

    private string _hostUrl  = Environment.GetEnvironmentVariable("RGSDK_HOST_URL") ?? "https://www.stats-server.example";

    public RGSDK(string gameName,int gameId, string channelId)
	{
        _gameName   = gameName;
        _gameId     = gameId;
        _channelId  = channelId;
    }
    public void Init()
	{
        // With no network nothing is sent and the first-launch flag is left untouched, so a first
        // launch made offline still sends its visitor report on a later online launch.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }
        
        _uniqId     = SystemInfo.deviceUniqueIdentifier;
        // The flag is read before it is cleared below. Swapping these two calls would make every
        // launch look like a repeat one.
        _isFirst    = LocalData.instance.GetBool(SAVE_KEY,true);
        // Platform code is 1 on Android, 2 on iPhone, and 0 on any other platform, including the
        // editor.
        _deviceType = "0";
		if(Application.platform == RuntimePlatform.Android)
		{
			_deviceType = "1";
		}else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_deviceType = "2";
		}
        
        LocalData.instance.SaveBool(SAVE_KEY, false);

        //启动线程发包，防止阻塞进入游戏
        Thread mainThread = new Thread(_MainFunc);
        // The thread reads only fields that were set above, before Start, and runs its requests
        // one after another.
        mainThread.Start();
    }

    /// <summary>
    /// Reports go in a fixed order: device, then visitor on first launch only, then login. Each one
    /// waits for the previous response or failure.
    /// </summary>
    void _MainFunc()
    {
        _CallDeviceInfo();

        if (_isFirst)
        {
            _CallVisitorInfo();
        }

        _CallLoginInfo();
    }

	void _CallDeviceInfo()
	{
        var parameters = new Dictionary<string, string>();
        parameters.Add("channelId", _channelId);
        parameters.Add("devType", _deviceType);
        parameters.Add("devNo", _uniqId);
        parameters.Add("gameId", _gameId.ToString());
        parameters.Add("gameName", _gameName);
        // The response is not read, only closed to release its connection. A failed request yields
        // null and has already been logged.
        HttpWebResponse response = CreatePostHttpResponse(_hostUrl + "/deviceInfo/", parameters);
        if (response != null) response.Close();
    }

	void _CallVisitorInfo()
	{
        var parameters = new Dictionary<string, string>();
        parameters.Add("device", _uniqId);
        parameters.Add("deviceType", _deviceType);
        HttpWebResponse response = CreatePostHttpResponse(_hostUrl + "/visitorInfo/", parameters);
        if (response != null) response.Close();
    }

	void _CallLoginInfo()
	{
        var parameters = new Dictionary<string, string>();
        parameters.Add("device", _uniqId);
        parameters.Add("deviceType", _deviceType);
        parameters.Add("type", "0");
        HttpWebResponse response = CreatePostHttpResponse(_hostUrl + "/loginInfo/", parameters);
        if (response != null) response.Close();
    }

    /// <summary>
    /// 远程证书验证用
    /// </summary>
    /// <param name="sender">发送者对象</param>
    /// <param name="certificate">证书</param>
    /// <param name="chain">链对象</param>
    /// <param name="sslPolicyErrors">SSL错误信息</param>
    /// <returns>Bool</returns>
    static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
    {
        // Accepts the server certificate only when the platform reports no SSL policy errors.
        return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
    }

    /// <summary>
    /// 创建POST方式的HTTP请求
    /// </summary>
    /// <param name="url">请求的URL</param>
    /// <param name="parameters">随同请求POST的参数名称及参数值字典</param>
    /// <param name="userAgent">客户端的user-agent信息，可以为空</param>
    /// <returns></returns>
    public static HttpWebResponse CreatePostHttpResponse(string url, IDictionary<string, string> parameters, string userAgent = null)
    {
        // Throws ArgumentNullException for a null or empty url. Every other failure below is
        // logged instead of thrown.
        if (string.IsNullOrEmpty(url))
        {
            throw new ArgumentNullException("url");
        }

        HttpWebRequest request = null;
        //如果是发送HTTPS请求
        if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
        {
            // The callback is set on the process-wide ServicePointManager, so it applies to every
            // later HTTPS request, not just this one. This request is also pinned to HTTP/1.0.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
            request = WebRequest.Create(url) as HttpWebRequest;
            request.Credentials = CredentialCache.DefaultCredentials;
            request.ProtocolVersion = System.Net.HttpVersion.Version10;
        }
        else
        {
            request = WebRequest.Create(url) as HttpWebRequest;
        }

        try
        {
            request.Method = "POST";
            request.ContentType = "application/json";
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }

        if (!string.IsNullOrEmpty(userAgent))
        {
            request.UserAgent = userAgent;
        }
        else
        {
            request.UserAgent = DefaultUserAgent;
        }

        HttpWebResponse response = null;
        // With null or empty parameters no body is written, and the POST is sent with no content.
        if (parameters != null && parameters.Count != 0)
        {
            // Builds a flat JSON object with every value as a string. For example, device X and
            // deviceType 1 give {"device":"X","deviceType":"1"}.
            StringBuilder buffer = new StringBuilder();
            int i = 0;
            buffer.Append("{");
            foreach (string key in parameters.Keys)
            {
                if (i > 0)
                {
                    buffer.AppendFormat(",\"{0}\":\"{1}\"", key, parameters[key]);
                }
                else
                {
                    buffer.AppendFormat("\"{0}\":\"{1}\"", key, parameters[key]);
                }
                i++;
            }
            buffer.Append("}");
            string json = buffer.ToString();
            // The body is not the JSON itself but its Base64 text, sent as UTF-8 bytes, and
            // ContentLength counts those Base64 bytes.
            byte[] jsonBytes = Encoding.UTF8.GetBytes(json);
            string base64 = Convert.ToBase64String(jsonBytes);
            byte[] data = Encoding.UTF8.GetBytes(base64);
            request.ContentLength = data.Length;
            try
            {
                Stream stream = request.GetRequestStream();
                stream.Write(data, 0, data.Length);
                stream.Close();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        try
        {
            // Returns null when the request or response fails, after logging the exception, so
            // callers must allow for a null result.
            response = request.GetResponse() as HttpWebResponse;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        return response;
    }
}
