// The running program that job tests go through: the server stand-in, the launch scene built the way the host builds it, and frames run until the home page is up.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using ValleTra;
using ValleTra.YKUI;
using Xunit;
using Xunit.Abstractions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("ProgramRunsLast", "Tests")]

[CollectionDefinition("Program")]
public class ProgramCollection : ICollectionFixture<StartedProgram> { }

/// <summary>
/// Started once for all tests of the "Program" collection, which run after the engine tests (those
/// reset the engine between tests). Each test reaches the program's own objects and services.
/// </summary>
public class StartedProgram : IDisposable
{
    public Standin.StandinServer Server { get; }

    public StartedProgram()
    {
        EngineLoop.Reset();
        string data = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("ENGINE_DATA_DIR", data);
        Server = new Standin.StandinServer();
        Player.Host.SetSetting("STANDIN_SERVER_URL", Server.Url);
        Assert.True(Player.Host.BuildLaunchScene());
        Assert.True(RunUntil(() => GameObject.Find("StartUpLOGO") == null
            && YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.MainPage, 60), "the home page did not come up");
    }

    /// <summary>
    /// Runs frames until done or the time is up: both that many seconds of real time (for worker
    /// threads and the server) and of the program's time (for clips and timers, which a busy
    /// machine slows down).
    /// </summary>
    public static bool RunUntil(Func<bool> done, double seconds = 20)
    {
        var clock = Stopwatch.StartNew();
        float start = Time.unscaledTime;
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > seconds && Time.unscaledTime - start > seconds) return false;
            EngineLoop.Frame();
            Thread.Sleep(1);
        }
        return true;
    }

    public void Dispose()
    {
        EngineLoop.Quit();
        Server.Dispose();
    }
}

/// <summary>A request callback that keeps what the program answered: code 0 and the data, a failure's code and message, or -2 for a network error.</summary>
public class Reply : LoginService.IRequestCallback
{
    public bool Done, Ok;
    public int Code = -1;
    public object Data;
    public void OnSuccess(object param) { Data = param; Code = 0; Ok = Done = true; }
    public void OnFailed(int ret, string msg) { Data = msg; Code = ret; Done = true; }
    public void OnNetworkError() { Code = -2; Done = true; }

    /// <summary>Starts a request with a new reply and runs frames until it is answered.</summary>
    public static Reply Wait(Action<Reply> call)
    {
        var reply = new Reply();
        call(reply);
        Assert.True(StartedProgram.RunUntil(() => reply.Done, 10), "no answer");
        return reply;
    }
}

/// <summary>Runs the "Program" collection after all others, so that no engine reset falls on the running program.</summary>
public class ProgramRunsLast : ITestCollectionOrderer
{
    public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
    {
        return collections.OrderBy(c => c.DisplayName.EndsWith("Program") ? 1 : 0);
    }
}
