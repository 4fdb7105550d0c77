// Stand-in for the account and payment server that FJSDK posts its forms to: HTTP on
// http://127.0.0.1:PORT/ with the paths user/register, user/login, user/is_login, pay/get_order
// and pay/payment. Users live in memory; the receipt check answers unpaid.
// Usage: AccountServer PORT
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Web;

class Program
{
    // Answer codes FJSDK knows.
    const int SUCCESS = 0;
    const int PARAM_FAIL = 3;
    const int READLINE_FAIL = 102;
    const int USER_NAME_DUPLICATE = 1000;
    const int USER_NAME_NOT_EXIST = 1002;
    const int PASS_WORD_ERROR = 1003;
    const int LOGIN_CHECK_ERROR = 2001;

    class User
    {
        public string open_id;
        public string passwordMd5;
        public string token;
    }

    static Dictionary<string, User> users = new Dictionary<string, User>();
    static int nextOpenId = 10001;
    static int nextOrder = 1;

    static void Main(string[] args)
    {
        int port = int.Parse(args[0]);
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("AccountServer listening on http://127.0.0.1:" + port + "/");
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            NameValueCollection form = HttpUtility.ParseQueryString(body);
            object answer = Answer(context.Request.Url.AbsolutePath.Trim('/'), form);
            if (answer == null)
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                continue;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.Close(bytes, false);
        }
    }

    // First value of a form field (a field may be posted twice), or null.
    static string Field(NameValueCollection form, string name)
    {
        string[] values = form.GetValues(name);
        return values == null || values[0] == string.Empty ? null : values[0];
    }

    static object Reply(int rs, string msg)
    {
        return new { rs, msg };
    }

    static object Answer(string path, NameValueCollection form)
    {
        string username = Field(form, "username");
        string password = Field(form, "password");
        User user;
        switch (path)
        {
            case "user/register":
                // Registration posts the password itself; login posts its MD5, so that is kept.
                if (username == null || password == null)
                    return Reply(PARAM_FAIL, "missing username or password");
                if (users.ContainsKey(username))
                    return Reply(USER_NAME_DUPLICATE, "user exists");
                users[username] = new User { open_id = (nextOpenId++).ToString(), passwordMd5 = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(password))) };
                return Reply(SUCCESS, "ok");
            case "user/login":
                if (username == null || password == null)
                    return Reply(PARAM_FAIL, "missing username or password");
                if (!users.TryGetValue(username, out user))
                    return Reply(USER_NAME_NOT_EXIST, "no such user");
                if (user.passwordMd5 != password.ToLowerInvariant())
                    return Reply(PASS_WORD_ERROR, "wrong password");
                user.token = Guid.NewGuid().ToString("N");
                return new { rs = SUCCESS, msg = "ok", user.open_id, user.token };
            case "user/is_login":
                foreach (User u in users.Values)
                {
                    if (u.open_id == Field(form, "open_id") && u.token != null && u.token == Field(form, "token"))
                        return Reply(SUCCESS, "ok");
                }
                return Reply(LOGIN_CHECK_ERROR, "not logged in");
            case "pay/get_order":
                if (Field(form, "productid") == null)
                    return Reply(PARAM_FAIL, "missing productid");
                return new { rs = SUCCESS, msg = "ok", trans_id = "T" + (nextOrder++).ToString("D8") };
            case "pay/payment":
                // No receipt is ever taken as paid.
                return Reply(READLINE_FAIL, "receipt not verified");
            default:
                return null;
        }
    }
}
