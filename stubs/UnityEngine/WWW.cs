// Stand-in for the Unity engine (UnityEngine): WWW, a real HTTP GET, sent only to this machine.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine;

public class WWW : CustomYieldInstruction, IDisposable
{
    static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
    volatile bool done;

    public string text { get; private set; } = "";
    public string error { get; private set; }
    public override bool keepWaiting => !done;

    // After EngineHost.MapUrl, only http(s) to localhost, 127.x or ::1 is sent; anything else fails at once.
    public WWW(string url)
    {
        if (Uri.TryCreate(EngineHost.Mapped(url), UriKind.Absolute, out var uri) && uri.IsLoopback && (uri.Scheme == "http" || uri.Scheme == "https"))
            Task.Run(() => Get(uri));
        else
        {
            error = "Cannot resolve destination host";
            done = true;
        }
    }

    async Task Get(Uri uri)
    {
        try
        {
            using var r = await client.GetAsync(uri);
            text = await r.Content.ReadAsStringAsync();
            if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
        }
        catch (Exception e) { error = e.Message; }
        done = true;
    }

    public void Dispose() { }
}
