/*
 * Splits a byte buffer, taken from an array or a Unity TextAsset, into UTF-8 text lines and parses
 * "key=value" lines into a string dictionary. One read offset is kept across calls, so each
 * ReadLine resumes where the previous one stopped, and ReadDictionary keeps reading lines until
 * canRead turns false.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class ByteReader
{
    byte[] mBuffer;
    int mOffset = 0;

    public ByteReader(byte[] bytes) { mBuffer = bytes; }
    public ByteReader(TextAsset asset) { mBuffer = asset.bytes; }

    public bool canRead
    {
        get { return (mBuffer != null && mOffset < mBuffer.Length); }
    }

    static string ReadLine(byte[] buffer, int start, int count)
    {
        return Encoding.UTF8.GetString(buffer, start, count);
    }

    public string ReadLine()
    {
        // Leading bytes below 32 (CR, LF, tabs and other control bytes) are skipped first, so
        // blank lines are never returned.
        int max = mBuffer.Length;

        while (mOffset < max && mBuffer[mOffset] < 32) mOffset++;

        int end = mOffset;

        if (end < max)
        {
            for (; ; )
            {
                if (end < max)
                {
                    int c = mBuffer[end++];
                    if (c != '\n' && c != '\r') continue;
                }
                else ++end;

                // When the scan runs past the buffer, end was bumped one extra, so the minus one
                // still keeps the last byte: for "ab" end becomes 3 and the count is 3-0-1=2, the
                // same as for "ab\n".
                string line = ReadLine(mBuffer, mOffset, end - mOffset - 1);
                mOffset = end;
                return line;
            }
        }
        // Reached when only control bytes remain; the offset is parked at the end so canRead turns
        // false.
        mOffset = max;
        return null;
    }

    public Dictionary<string, string> ReadDictionary()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        char[] separator = new char[] { '=' };

        while (canRead)
        {
            string line = ReadLine();
            if (line == null) break;
            if (line.StartsWith("//")) continue;
            // Only the first '=' splits; a line with an empty key or empty value yields one part
            // and is dropped.
            string[] split = line.Split(separator, 2, System.StringSplitOptions.RemoveEmptyEntries);

            if (split.Length == 2)
            {
                string key = split[0].Trim();
                string val = split[1].Trim().Replace("\\n", "\n");
                // A repeated key keeps the later value.
                dict[key] = val;
            }
        }
        return dict;
    }
}
