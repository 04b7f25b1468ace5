using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using Peltalix.DailyRewardSystem.Data;
using Peltalix.Tests;
using UnityEngine;
using Xunit;

// The online time from the time service (stubs/TimeApi) with its fallback.
public class TimeSourceTests
{
    [Fact]
    public void TheTimeServiceFallingBackToDeviceUtc()
    {
        int port = FreePort();
        new Thread(() => Peltalix.TimeApi.Program.Main(new[] { port.ToString() })) { IsBackground = true }.Start();
        SpinWait.SpinUntil(() => Connects(port), 5000);

        try
        {
            // The service's dateTime has no zone mark, so the online time reads back unspecified.
            Assert.DoesNotContain("[Error]", StartWithHost("http://127.0.0.1:" + port));
            Assert.Equal(DateTimeKind.Unspecified, FirstOpen().Kind);
            Assert.InRange((DateTime.UtcNow - FirstOpen()).TotalSeconds, 0, 30);

            // Nothing listens on a fresh port: the service is down.
            Assert.Contains("[Error] Wait time too long. Returned UTC now", StartWithHost("http://127.0.0.1:" + FreePort()));
            Assert.Equal(DateTimeKind.Utc, FirstOpen().Kind);
            Assert.InRange((DateTime.UtcNow - FirstOpen()).TotalSeconds, 0, 30);
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_WEB_HOST", null);
        }
    }

    // Starts the game with web requests sent to host; returns what it logged until the panel opened.
    private static string StartWithHost(string host)
    {
        Environment.SetEnvironmentVariable("UNITY_WEB_HOST", host);
        var game = new Game();
        string log = string.Empty;

        for (int i = 0; i < 100 && Game.Find("Day 0") == null; i++)
        {
            log += game.Run("");
        }

        return log + game.Run("");
    }

    private static DateTime FirstOpen()
    {
        return JsonConvert.DeserializeObject<DailyRewardSave>(PlayerPrefs.GetString("DailyReward")).FirstOpen;
    }

    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private static bool Connects(int port)
    {
        try
        {
            using var client = new TcpClient("127.0.0.1", port);
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }
}
