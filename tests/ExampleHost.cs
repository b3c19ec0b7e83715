/*
 * Runs the example page in a child process and drives it over HTTP for the poll tests. ExampleHost
 * starts example/start under bash on two free ports, waits until Default.aspx answers and kills
 * the whole process tree on Dispose. Each Visitor is one HttpClient with its own cookie jar, so
 * separate instances act as separate browsers. Vote opens the page and hands the submit button and
 * the chosen radio value to PostBack.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace SelmeLio.Tests;

// Starts the example page as the README does (example/start) and stops what it started.
public sealed class ExampleHost : IDisposable
{
    public static readonly string Root = FindRoot();
    public readonly string Url;
    private readonly Process start;

    public ExampleHost()
    {
        int port = FreePort();
        var info = new ProcessStartInfo("bash", Path.Combine(Root, "example", "start"));
        info.Environment["PORT"] = port.ToString();
        info.Environment["FASTCGI_PORT"] = FreePort().ToString();
        start = Process.Start(info)!;
        Url = "http://127.0.0.1:" + port + "/Default.aspx";
        using var client = new HttpClient();
        // Polls every 500 ms for up to two minutes. A refused connection surfaces from .Result as
        // an AggregateException and only means the server is not up yet, while an exited script
        // ends the wait at once.
        for (var until = DateTime.Now.AddMinutes(2); ; Thread.Sleep(500))
        {
            try
            {
                if (client.GetAsync(Url).Result.IsSuccessStatusCode) return;
            }
            catch (AggregateException)
            {
            }
            if (DateTime.Now > until || start.HasExited) throw new InvalidOperationException("The example host did not start.");
        }
    }

    public void Dispose()
    {
        // Killing the whole tree stops whatever the bash script started, not just bash itself.
        start.Kill(entireProcessTree: true);
        start.WaitForExit();
    }

    /// <summary>
    /// The backslash is a literal part of the file name, matching the PollFile entry that the trace
    /// output lists.
    /// </summary>
    public static string PollFile(string pollId) =>
        Path.Combine(Root, "example", "polls", "\\WelmeVan" + pollId + ".txt");

    private static int FreePort()
    {
        // Port 0 lets the OS pick an unused port, and the listener is stopped again so the server
        // can bind it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private static string FindRoot()
    {
        var dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "SelmeLio.slnx"))) dir = Path.GetDirectoryName(dir)!;
        return dir;
    }
}

// A browser of its own: keeps its cookies, opens the page and posts its form back.
public sealed class Visitor
{
    private readonly HttpClient client = new(new HttpClientHandler { CookieContainer = new CookieContainer() });
    private readonly string url;

    public Visitor(ExampleHost host)
    {
        url = host.Url;
        client.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0 (X11; Linux x86_64) Chrome/120.0 Safari/537.36");
    }

    public string Open(string query = "") => client.GetStringAsync(url + query).Result;

    // Posts the page's form back with its hidden fields and these.
    public string PostBack(string page, Dictionary<string, string> fields)
    {
        // Collects the page's hidden inputs, matching only the exact name, id, value attribute
        // order the page renders; the caller's fields then override them.
        var form = Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
            .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
        foreach (var field in fields) form[field.Key] = field.Value;
        // The action attribute is HTML-encoded, so it is decoded and then resolved against the
        // page URL.
        var action = WebUtility.HtmlDecode(Regex.Match(page, "<form method=\"post\" action=\"([^\"]*)\"").Groups[1].Value);
        var reply = client.PostAsync(new Uri(new Uri(url), action), new FormUrlEncodedContent(form)).Result;
        return reply.Content.ReadAsStringAsync().Result;
    }

    // Chooses the answer (none when null) and presses the submit button.
    public string Vote(string query, string? answer)
    {
        string page = Open(query);
        var submit = Regex.Match(page, "type=\"submit\" name=\"([^\"]*)\" value=\"([^\"]*)\"");
        var fields = new Dictionary<string, string> { [submit.Groups[1].Value] = submit.Groups[2].Value };
        if (answer != null) fields[Regex.Match(page, "type=\"radio\" name=\"([^\"]*)\"").Groups[1].Value] = answer;
        return PostBack(page, fields);
    }
}
