// Stand-in for the identity-check web API that Sequrte calls: on 127.0.0.1, it answers
// POST /eid/check?idcard=...&name=... (with an "Authorization: APPCODE ..." header) with a code,
// then a result whose res is 1 when that name and idcard are in its list of people (people.txt), else 2.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

public static class IdCheck
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
        string[][] people = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "people.txt"))
            .Where(l => l.Length > 0 && !l.StartsWith("#")).Select(l => l.Split(',')).ToArray();
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Console.WriteLine($"IdCheck listening on 127.0.0.1:{port}");
        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            string body = Answer(ctx.Request, people);
            Console.WriteLine($"{ctx.Request.HttpMethod} {ctx.Request.Url.PathAndQuery} -> {body}");
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }

    static string Answer(HttpListenerRequest req, string[][] people)
    {
        string idcard = req.QueryString["idcard"], name = req.QueryString["name"];
        string auth = req.Headers["Authorization"] ?? "";
        if (req.HttpMethod != "POST" || req.Url.AbsolutePath != "/eid/check" || !auth.StartsWith("APPCODE ")
            || string.IsNullOrEmpty(idcard) || string.IsNullOrEmpty(name) || idcard.Length != 18)
            return "{\"code\":\"400\",\"message\":\"参数错误\"}";
        string[] person = people.FirstOrDefault(p => p[0] == name && p[1].Equals(idcard, StringComparison.OrdinalIgnoreCase));
        bool match = person != null;
        string sex = (idcard[16] - '0') % 2 == 1 ? "男" : "女";
        return "{\"code\":\"0\",\"message\":\"成功\",\"result\":{" +
               $"\"name\":\"{name}\",\"idcard\":\"{idcard}\",\"res\":\"{(match ? 1 : 2)}\"," +
               $"\"description\":\"{(match ? "一致" : "不一致")}\",\"sex\":\"{sex}\",\"birthday\":\"{idcard.Substring(6, 8)}\"," +
               $"\"address\":\"{(match ? person[2] : "")}\"}}}}";
    }
}
