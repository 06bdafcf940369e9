/*
 * Checks that an APNGLoader given a remote URL asks a loopback HttpListener for the same path and
 * query when STANDIN_SERVER_URL points at that listener, then shows the loaded image on the
 * sibling RawImage. A background thread answers one request, and the engine loop is stepped until
 * an APNGPlayer appears. The variable is restored in finally.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("EngineLoop")]
public class ApngLoaderTests
{
    [Fact]
    public void LoaderFetchesTheUrlFromTheServerStandInAndShowsItOnTheRawImage()
    {
        EngineLoop.Reset();
        byte[] png = new Texture2D(5, 3).EncodeToPNG();
        // Binding to port 0 lets the OS pick a free port; the probe stops at once so the
        // HttpListener can take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string server = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add(server + "/");
        listener.Start();
        string asked = null;
        // GetContext blocks until a request arrives, and the thread serves only one; any other
        // path gets a 404.
        new Thread(() =>
        {
            var ctx = listener.GetContext();
            asked = ctx.Request.Url.PathAndQuery;
            if (asked == "/anim/logo.png?v=2") ctx.Response.OutputStream.Write(png, 0, png.Length);
            else ctx.Response.StatusCode = 404;
            ctx.Response.Close();
        }) { IsBackground = true }.Start();
        string before = Environment.GetEnvironmentVariable("STANDIN_SERVER_URL");
        Environment.SetEnvironmentVariable("STANDIN_SERVER_URL", server);
        try
        {
            var go = new GameObject("apng");
            var image = go.AddComponent<RawImage>();
            go.AddComponent<APNGLoader>().apngUrl = "http://cdn.example.com/anim/logo.png?v=2";

            // The request runs in real time while frames go by.
            Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(2); return go.GetComponent<APNGPlayer>() != null; }, 60f));
            Assert.Equal("/anim/logo.png?v=2", asked);
            var player = go.GetComponent<APNGPlayer>();
            Assert.Same(player.RenderTexture, image.texture);
            Assert.Equal(5, player.RenderTexture.width);
            Assert.Equal(3, player.RenderTexture.height);
        }
        finally
        {
            Environment.SetEnvironmentVariable("STANDIN_SERVER_URL", before);
        }
    }
}
