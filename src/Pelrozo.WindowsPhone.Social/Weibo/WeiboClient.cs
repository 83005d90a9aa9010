/*
 * Keeps the Weibo login as two entries in the application settings: a token, whose presence alone
 * means logged in, and the user name. Login and Send both go through Post, which sends a
 * form-encoded POST on a thread-pool task and parses the JSON answer.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;

namespace Pelrozo.WindowsPhone.Social.Weibo
{
    /// <summary>
    /// 新浪微博 API：OAuth2 密码授权登录、注销、发微博。
    /// 授权信息保存在 IsolatedStorageSettings 中，结果在界面线程回调，失败时带上服务器的错误。
    /// </summary>
    public static class WeiboClient
    {
        const string TokenKey = "weibo_access_token";
        const string UserNameKey = "weibo_user_name";
        static readonly HttpClient _http = new HttpClient();

        /// <summary>
        /// API 地址，默认新浪微博，可由设置 WEIBO_API_URL 指定
        /// </summary>
        public static string ApiUrl
        {
            get { return Environment.GetEnvironmentVariable("WEIBO_API_URL") ?? "https://api.weibo.com/"; }
        }

        public static bool IsLogin
        {
            get { return Settings.Contains(TokenKey); }
        }

        public static string UserName
        {
            // Without a token the name is null, even if a name entry remains.
            get { return IsLogin ? (string)Settings[UserNameKey] : null; }
        }

        static IsolatedStorageSettings Settings
        {
            get { return IsolatedStorageSettings.ApplicationSettings; }
        }

        #region 登录
        public static void Login(string userName, string password, Action<string> completed)
        {
            var form = new Dictionary<string, string> { { "grant_type", "password" }, { "username", userName }, { "password", password } };
            Post("oauth2/access_token", form, (json, error) =>
            {
                if (error == null)
                {
                    // Token and name are stored and saved only on success; completed runs in both
                    // cases and receives the error text.
                    Settings[TokenKey] = json.GetProperty("access_token").GetString();
                    Settings[UserNameKey] = userName;
                    Settings.Save();
                }
                completed(error);
            });
        }
        #endregion 登录

        #region 注销
        public static void Logout()
        {
            Settings.Remove(TokenKey);
            Settings.Remove(UserNameKey);
            Settings.Save();
        }
        #endregion 注销

        #region 发微博
        public static void Send(string status, Action<string> completed)
        {
            var form = new Dictionary<string, string> { { "access_token", (string)Settings[TokenKey] }, { "status", status } };
            Post("2/statuses/update.json", form, (json, error) => completed(error));
        }
        #endregion 发微博

        #region 请求
        // 在后台请求，结果回到界面线程
        static void Post(string path, Dictionary<string, string> form, Action<JsonElement, string> completed)
        {
            Task.Run(async () =>
            {
                JsonElement json = default(JsonElement);
                string error;
                try
                {
                    HttpResponseMessage response = await _http.PostAsync(new Uri(new Uri(ApiUrl), path), new FormUrlEncodedContent(form));
                    json = JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
                    JsonElement message;
                    // An error is null on a 2xx status. Otherwise it is the body's error property,
                    // such as 用户名或密码错误 from a 400, or else the reason phrase. A body that is not
                    // JSON throws, and the exception's message is reported.
                    error = response.IsSuccessStatusCode ? null : json.TryGetProperty("error", out message) ? message.GetString() : response.ReasonPhrase;
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                // json stays default after a failure; Login reads it only when error is null, and
                // Send never reads it.
                Deployment.Current.Dispatcher.BeginInvoke(() => completed(json, error));
            });
        }
        #endregion 请求
    }
}
