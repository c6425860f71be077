// Stand-in for the game's stats and time server: logs RGSDK's reports decoded, and answers every
// request with the server's time (Date header), moved by a clock offset setting.
// Usage: Server [port] [offsetHours]
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

static class Program
{
    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8215;
        double offsetHours = args.Length > 1 ? double.Parse(args[1], CultureInfo.InvariantCulture) : 0;
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("[Server] listening on 127.0.0.1:" + port + ", clock offset " + offsetHours + " h");
        while (true)
        {
            var context = listener.GetContext();
            var request = context.Request;
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            if (request.HttpMethod == "POST")
            {
                string decoded;
                try { decoded = Encoding.UTF8.GetString(Convert.FromBase64String(body)); }
                catch (FormatException) { decoded = "(not Base64) " + body; }
                Console.WriteLine("[Server] report " + request.Url.AbsolutePath + " " + decoded);
            }
            context.Response.Headers.Set("Date", DateTime.UtcNow.AddHours(offsetHours).ToString("r", CultureInfo.InvariantCulture));
            context.Response.Close();
            Console.Out.Flush();
        }
    }
}
