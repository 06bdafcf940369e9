/*
 * Times each frame with a shared stopwatch; StartFrame restarts it and sets the timeout to half
 * the target frame period, so 30 fps gives (int)16.67 = 16 ms.
 */
using System.Diagnostics;

public static class FrameTime
{
	private static Stopwatch _sw = new Stopwatch();
	private static int _max_frame_time = 30;

	public static void StartFrame(int targetFps)
	{
		_sw.Reset();
		_sw.Start();
		_max_frame_time = (int)(1000f/targetFps * 0.5f);
	}
	
	public static int TimeSinceFrame
	{
		get { return (int)_sw.ElapsedMilliseconds; }
	}
	
	public static bool IsFrameTimeout
	{
		get { return TimeSinceFrame >= _max_frame_time; }
	}

	public static float MaxFrameTime
	{
		get { return _max_frame_time; }
	}
}
