// Stand-in for Sina Weibo's API (api.weibo.com) on this machine: the OAuth2 password grant, which hands out an
// access token, and statuses/update, which checks the token and the text and prints each status it accepts.
// Usage: dotnet run --project stubs/WeiboServer -- PORT NAME:PASSWORD [NAME:PASSWORD ...]
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public static class WeiboServer
{
    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args.Skip(1));
        Console.WriteLine($"Weibo stand-in on http://127.0.0.1:{args[0]}/");
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port, IEnumerable<string> accounts)
    {
        var passwords = accounts.Select(a => a.Split(':', 2)).ToDictionary(a => a[0], a => a[1]);
        var tokens = new ConcurrentDictionary<string, string>();
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
                var (code, answer) = context.Request.Url.AbsolutePath switch
                {
                    "/oauth2/access_token" => Token(form["grant_type"], form["username"] ?? "", form["password"]),
                    "/2/statuses/update.json" => Update(form["access_token"] ?? "", form["status"] ?? ""),
                    _ => (404, new { error = "not found" }),
                };
                context.Response.StatusCode = code;
                context.Response.ContentType = "application/json; charset=utf-8";
                var body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
                context.Response.OutputStream.Write(body);
                context.Response.Close();
            }
        });
        return listener;

        (int, object) Token(string grant, string name, string password)
        {
            if (grant != "password" || !passwords.TryGetValue(name, out var p) || p != password) return (400, new { error = "用户名或密码错误" });
            // In this stub the tokens are held only in memory and never expire, and the answer has
            // no expires_in, unlike Weibo, whose access tokens expire.
            var token = Guid.NewGuid().ToString("N");
            tokens[token] = name;
            return (200, new { access_token = token, uid = name });
        }

        (int, object) Update(string token, string status)
        {
            if (!tokens.TryGetValue(token, out var name)) return (401, new { error = "access_token 无效" });
            // Weibo counts two ASCII characters as one
            var length = Math.Ceiling(status.Sum(c => c < 128 ? 1 : 2) / 2d);
            if (status.Trim() == "") return (400, new { error = "微博内容为空" });
            if (length > 140) return (400, new { error = "微博内容超过140字" });
            Console.WriteLine($"status from {name}: {status}");
            return (200, new { id = DateTime.Now.Ticks, text = status });
        }
    }
}
