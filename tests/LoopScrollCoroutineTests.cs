/*
 * Checks LoopScrollViewCoroutineManager as the singleton that runs list-fill coroutines. It
 * registers itself as Ins, steps nested enumerators one frame at a time, honours WaitForSeconds,
 * and stops either a single coroutine or all of them.
 */
using System.Collections;
using UnityEngine;
using ValleTra;
using Xunit;

[Collection("EngineLoop")]
public class LoopScrollCoroutineTests
{
    // A list fill as the loop scroll views run it: a step per frame, nested steps, a wait between rows.
    static IEnumerator Fill(int[] rows)
    {
        for (int i = 0; i < 3; i++)
        {
            yield return Row(rows, i);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Because of the yield before the increment, a row is filled only on the frame after it
    /// starts.
    /// </summary>
    static IEnumerator Row(int[] rows, int i)
    {
        yield return null;
        rows[i]++;
    }

    [Fact]
    public void ListCoroutinesRunOverFramesAndStopThroughTheManager()
    {
        EngineLoop.Reset();
        var manager = new GameObject("Entry").AddComponent<LoopScrollViewCoroutineManager>();
        Assert.Same(manager, LoopScrollViewCoroutineManager.Ins);

        var rows = new int[3];
        manager.StartTargetCoroutine(Fill(rows));
        // Starting runs Fill up to Row's first yield, and this frame resumes Row, so only row 0 is
        // filled before the 0.1 s wait.
        EngineLoop.Frame();
        Assert.Equal(new[] { 1, 0, 0 }, rows);
        EngineLoop.Run(0.5f);
        Assert.Equal(new[] { 1, 1, 1 }, rows);

        var stopped = new int[3];
        var c = manager.StartTargetCoroutine(Fill(stopped));
        EngineLoop.Frame();
        // The stopped fill never gets past its first wait. The fill started after it is stopped by
        // StopAllCurrentCoroutine before any frame, so it stays all zeros.
        manager.StopTargetCoroutine(c);
        manager.StartTargetCoroutine(Fill(rows = new int[3]));
        manager.StopAllCurrentCoroutine();
        EngineLoop.Run(0.5f);
        Assert.Equal(new[] { 1, 0, 0 }, stopped);
        Assert.Equal(new[] { 0, 0, 0 }, rows);
    }
}
