// Stand-in for the maker's logging SDK (QyLog, QlLogLevel): writes each message at or above the set level to standard output.
using System;

/// <summary>Log levels, ordered; a message is written when its level is at least the set one.</summary>
public static class QlLogLevel
{
    public const int VERBOSE = 2;
    public const int DEBUG = 3;
    public const int INFO = 4;
    public const int WARN = 5;
    public const int ERROR = 6;

    public static string LevelName(int level)
    {
        switch (level)
        {
            case VERBOSE: return "VERBOSE";
            case DEBUG: return "DEBUG";
            case INFO: return "INFO";
            case WARN: return "WARN";
            case ERROR: return "ERROR";
            default: return level.ToString();
        }
    }
}

public static class QyLog
{
    public enum logMode
    {
        SDK_QYLOG_MODE_CONSOLE = 1,
        SDK_QYLOG_MODE_FILE = 2,
        SDK_QYLOG_MODE_BOTH = 3,
    }

    static int _level = QlLogLevel.DEBUG;
    static int _mode = (int)logMode.SDK_QYLOG_MODE_CONSOLE;
    static readonly object _lock = new object();

    /// <summary>fileCount is the number of log files the real SDK keeps; nothing is kept here.</summary>
    public static void Initialize(int level, int fileCount)
    {
        _level = level;
    }

    public static void qlLog(string tag, int level, string msg)
    {
        if (level < _level || (_mode & (int)logMode.SDK_QYLOG_MODE_CONSOLE) == 0) return;
        lock (_lock)
        {
            Console.WriteLine("[{0}][{1}] {2}", QlLogLevel.LevelName(level), tag, msg);
        }
    }

    public static int qlGetLogMode()
    {
        return _mode;
    }

    public static void qlSetLogMode(int mode)
    {
        _mode = mode;
    }
}
