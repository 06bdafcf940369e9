/*
 * Static helpers for files under the app's local storage path. They build a path, read lines,
 * write or append lines, overwrite content, and delete files or directory trees. Read returns null
 * for a missing file and a list, possibly empty, for an existing one. Write errors are logged
 * rather than thrown, while exceptions from creating or opening the file still reach the caller.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;

public class StorageFileUtils
{
    public delegate bool Filter(string line);
    const string TAG = "StorageFileUtils";

	public static string GetPath(string name)
	{
		// Joins the storage root from the system info service with the name, using the platform
		// separator.
		string path = ValleTra.VRServiceManager.GetSystemInfoService().GetLocalStoragePath();
		path += Path.DirectorySeparatorChar;
		path += name;
		return path;
	}

    public static List<string> Read(string path, Filter filter=null)
    {
        if (!File.Exists(path))
        {
            return null;
        }

        List<string> lines = new List<string>();

        using (StreamReader streamReader = new StreamReader(path))
        {
            string line;
            int currentLine = 0;
            while ((line = streamReader.ReadLine()) != null)
            {
                currentLine++;
                // A null filter keeps every line; otherwise only lines it accepts are kept.
                if (filter == null || filter(line))
                {
                    lines.Add(line);
                }

                if (currentLine == 0 || currentLine == lines.Count - 1 || lines.Count < 5)
                {
                    ValleTra.DordatorLog.LogDebug(StorageFileUtils.TAG, "ReadFromDB: " + currentLine + ". " + line);
                }
            }
        }

        return lines;
    }

    public static void Write(string path, string line, bool append=false)
	{
		// A null line becomes one list entry, which WriteLine writes as an empty line.
		List<string> lines = new List<string>(1);
		lines.Add(line);
		Write(path, lines, append);
	}

    public static void Write(string path, List<string> lines, bool append=false)
    {
        // Nothing to write leaves an existing file untouched, even in overwrite mode.
        if (lines == null || lines.Count == 0)
        {
            return;
        }

        if (!File.Exists(path))
        {
            // Disposed at once so the handle is closed before the writer reopens the file.
            File.Create(path).Dispose();
        }

        StreamWriter streamWriter = null;
        try
        {
            FileInfo fileInfo = new FileInfo(path);
            if (append)
            {
                streamWriter = fileInfo.AppendText();
            }
            else
            {
                // CreateText truncates, so without append the file holds only these lines.
                streamWriter = fileInfo.CreateText();
            }

            int currentLine = 0;
            for (int i = 0; i < lines.Count; i++)
            {
                currentLine++;
                streamWriter.WriteLine(lines[i]);

                if (i == 0 || i == lines.Count - 1 || lines.Count < 5)
                {
                    ValleTra.DordatorLog.LogDebug(StorageFileUtils.TAG, "WriteToDB: " + currentLine + ". " + lines[i]);
                }
            }

            streamWriter.Flush();
        }
        catch (System.Exception ex)
        {
            ValleTra.DordatorLog.LogError(StorageFileUtils.TAG, ex.Message, false);
        }
        finally
        {
            if (streamWriter != null)
            {
                streamWriter.Close();
                streamWriter.Dispose();
            }
        }
    }

    /**
	 * 会覆盖文件
	 */
	public static void Override(string path, string line)
	{
		if (!File.Exists(path))
		{
			// A missing file goes through Write, which ends the text with a line break. An
			// existing file gets the raw bytes below with no line break.
			StorageFileUtils.Write(path, line, false);
            return;
		}

		// Truncate empties the existing file before the bytes are written.
		using (FileStream fs = new FileStream(path, FileMode.Truncate))
		{
			try
			{
				// UTF-8 encoding keeps non-ASCII characters, as Write does.
				byte[] data = Encoding.UTF8.GetBytes(line);
				fs.Write(data, 0, data.Length);
			}
			catch (System.Exception ex)
			{
                ValleTra.DordatorLog.LogError(StorageFileUtils.TAG, ex.Message, false);
			}
		}
	}

	public static void Delete(string path)
	{
		// Missing files are ignored.
		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}

	public static void DeleteDir(string path)
	{
		if (Directory.Exists(path))
		{
			DirectoryInfo fileInfo = new DirectoryInfo(path);
		    fileInfo.Attributes = FileAttributes.Normal & FileAttributes.Directory;
		    File.SetAttributes(path, FileAttributes.Normal);

		    // Files are deleted and other entries recursed into, so the directory is empty when
		    // Directory.Delete runs.
		    string[] names = Directory.GetFileSystemEntries(path);
		    foreach (string name in names)
		    {
		        if (File.Exists(name))
		        {
		            File.Delete(name);
		        }
		        else
		        {
		            DeleteDir(name);
		        }
		    }

		    Directory.Delete(path);
		}
	}
}
