// Replacement for the two web servers that the scripts call and that can't be had here, on loopback at the
// port it is given, for the country it is given:  dotnet run --project stubs/WebServices -- 8080 DE
// - the EU check (MenuPolicyAge): GET / answers the country code and whether it is an EU member state;
// - the consent service (MenuPolicyHelper): POST /consent/i.php keeps each form (p, did, cd or wd, a), one
//   line each, in consent.txt beside the program, and answers OK.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class WebServices
{
    static readonly string[] euMembers = { "AT", "BE", "BG", "CY", "CZ", "DE", "DK", "EE", "ES", "FI", "FR", "GR", "HR", "HU",
        "IE", "IT", "LT", "LU", "LV", "MT", "NL", "PL", "PT", "RO", "SE", "SI", "SK" };
    public static readonly string consentFile = Path.Combine(AppContext.BaseDirectory, "consent.txt");
    static readonly object fileLock = new object();

    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args[1]);
        Console.WriteLine("listening on http://127.0.0.1:" + args[0] + "/ for " + args[1] + "; consent forms kept in " + consentFile);
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port, string country)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                Answer(context, country.ToUpperInvariant());
            }
        });
        return listener;
    }

    static void Answer(HttpListenerContext context, string country)
    {
        var request = context.Request;
        string body = "OK";
        if (request.HttpMethod == "GET" && request.Url.AbsolutePath == "/")
            body = "{\"country_code\": \"" + country + "\", \"is_eu\": " + (euMembers.Contains(country) ? "true" : "false") + "}";
        else if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/consent/i.php")
        {
            string form = new StreamReader(request.InputStream).ReadToEnd();
            lock (fileLock) File.AppendAllText(consentFile, form + "\n");
        }
        else
        {
            context.Response.StatusCode = 404;
            body = "Not Found";
        }
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }
}
