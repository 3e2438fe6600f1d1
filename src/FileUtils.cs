/*
 * Wraps System.IO reads, writes and existence checks so that every path is resolved against one
 * shared static prefix, BasePath. The two create methods make any missing parent directory before
 * they write.
 */
using System.IO;
using UnityEngine;

public class FileUtils
{
    /// <summary>
    /// Starts empty, so paths are used as given until it is set. It is joined by plain string
    /// concatenation, so it needs a trailing separator when path has no leading one, e.g. "save/" +
    /// "a.txt".
    /// </summary>
    private static string _BasePath = string.Empty;
    public static string BasePath
    {
        get { return _BasePath; }
        set { _BasePath = value; }
    }

    public static bool IsFileExist(string path)
    {
        return File.Exists(_BasePath + path);
    }

    public static string ReadTextFile(string path)
    {
        return File.ReadAllText(_BasePath + path);
    }

    public static void CreateTextFile(string path, string contents)
    {
        var fullPath = _BasePath + path;
        var directoryPath = Path.GetDirectoryName(fullPath);  // 这个路径不包括文件名
        //检查文件目录是否存在
        if (!Directory.Exists(directoryPath))
        {
            Directory.CreateDirectory(directoryPath);
        }
        File.WriteAllText(fullPath, contents);
    }

    public static byte[] ReadBinFile(string path)
    {
        return File.ReadAllBytes(_BasePath + path);
    }

    public static void CreateBinFile(string path, byte[] bytes)
    {
        var fullPath = _BasePath + path;
        var directoryPath = Path.GetDirectoryName(fullPath);  // 这个路径不包括文件名
        //检查文件目录是否存在
        if (!Directory.Exists(directoryPath))
        {
            Directory.CreateDirectory(directoryPath);
        }
        // Replaces any existing file at fullPath.
        File.WriteAllBytes(fullPath, bytes);
    }
}
