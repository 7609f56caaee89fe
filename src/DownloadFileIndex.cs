/*
 * Reads the saved bundle index from a folder into file names paired with last-modified times. Load
 * parses each non-blank line once; GetFileList then returns that same list, not a copy.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;

/// <summary>
/// The saved index.txt: one bundle a line, "fileName,lastModified" (e.g. "props.unity3d,2015-04-01 10:20:30").
/// Blank lines are skipped.
/// </summary>
public class DownloadFileIndex
{
    public const string FILE_NAME = "index.txt";

    public class DownloadFileInfo
    {
        public readonly string fileName;
        public readonly DateTime lastModifiedTime;

        public DownloadFileInfo(string fileName, DateTime lastModifiedTime)
        {
            this.fileName = fileName;
            this.lastModifiedTime = lastModifiedTime;
        }
    }

    readonly List<DownloadFileInfo> files = new List<DownloadFileInfo>();

    public static DownloadFileIndex Load(string folder)
    {
        DownloadFileIndex index = new DownloadFileIndex();
        foreach (string line in File.ReadAllLines(Path.Combine(folder, FILE_NAME)))
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            string[] fields = line.Split(',');
            // Only fields 0 and 1 are read, each trimmed; a line without a comma throws
            // IndexOutOfRangeException, and a bad date throws FormatException.
            index.files.Add(new DownloadFileInfo(fields[0].Trim(), DateTime.Parse(fields[1].Trim(), CultureInfo.InvariantCulture)));
        }
        return index;
    }

    public List<DownloadFileInfo> GetFileList()
    {
        // Changes made to the returned list change this index.
        return files;
    }
}
