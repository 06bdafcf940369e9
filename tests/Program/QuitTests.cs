using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

/// <summary>
/// Quitting ends the program, so this job runs the host in a process of its own, driven from its
/// standard input as a person at a terminal does, and reads what it prints.
/// </summary>
public class QuitTests
{
    [Fact]
    public void BackTwiceOnTheHomePageQuits()
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
            StandardOutputEncoding = Encoding.UTF8,
        };
        start.Environment["ENGINE_DATA_DIR"] = Path.Combine(Path.GetTempPath(), "quit-test-" + Guid.NewGuid().ToString("N"));
        start.Environment.Remove("STANDIN_SERVER_URL"); // the host starts a server stand-in of its own
        var output = new StringBuilder();
        using var host = Process.Start(start);
        host.OutputDataReceived += (sender, line) => { lock (output) output.AppendLine(line.Data); };
        host.BeginOutputReadLine();
        // "dump StartUpLOGO" prints a marker line (the splash is gone by then).
        // No "quit" command: the host stops when the program quits.
        foreach (var command in new[] { "wait 6", "key Escape", "wait 1", "dump StartUpLOGO", "key Escape" })
            host.StandardInput.WriteLine(command);
        Assert.True(host.WaitForExit(60000));
        host.WaitForExit();

        string printed;
        lock (output) printed = output.ToString();
        int first = printed.IndexOf("[host] no active object StartUpLOGO");
        Assert.True(first > 0, printed.Length > 2000 ? printed.Substring(printed.Length - 2000) : printed);
        Assert.Contains("再按一次退出", printed.Substring(0, first));
        Assert.DoesNotContain("OnApplicationQuit", printed.Substring(0, first));
        Assert.Contains("OnApplicationQuit", printed.Substring(first));
    }
}
