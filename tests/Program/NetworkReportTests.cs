using System.Linq;
using ValleTra;
using Xunit;

[Collection("Program")]
public class NetworkReportTests
{
    readonly StartedProgram program;

    public NetworkReportTests(StartedProgram program)
    {
        this.program = program;
    }

    int Reports => program.Server.Received.Count(r => r.Key == "/naja/log/collect_log");

    [Fact]
    public void AFailedRequestsHostIsDiagnosedOnceAndReported()
    {
        int before = Reports;
        // What the request library does when a request fails.
        NDCollect.CollectAndUploadNetInfo("http://unreachable.test/ivr/meta/1", "[http://unreachable.test/ivr/meta/1][get][7]");
        Assert.True(StartedProgram.RunUntil(() => Reports == before + 1, 10), "no network report was uploaded");

        // The host has been diagnosed: a second failure on it sends nothing more.
        NDCollect.CollectAndUploadNetInfo("http://unreachable.test/ivr/meta/2", "[http://unreachable.test/ivr/meta/2][get][7]");
        StartedProgram.RunUntil(() => false, 0.5);
        Assert.Equal(before + 1, Reports);
    }
}
