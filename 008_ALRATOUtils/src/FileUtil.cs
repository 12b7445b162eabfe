/*
 * Path helpers: convert backslashes to forward slashes, replace characters the platform forbids in
 * file names with underscores, and create a file's parent directory when it does not exist; a bare
 * name creates nothing.
 */
using System;
using System.IO;

namespace ALRATO.Utils;

public static class FileUtil
{
	public static string WindowsToLinuxPath(string path)
	{
		return path.Replace('\\', '/');
	}

	public static string GetLegalFileName(string fileName)
	{
		char[] invalidChars = Path.GetInvalidFileNameChars();
		foreach (char ch in invalidChars) fileName = fileName.Replace(ch, '_');
		return fileName;
	}
	
	public static void CreateFileDirectoryIfNeeded(string fileName)
	{
		string directoryName = Path.GetDirectoryName(fileName);
		if (!string.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName)) Directory.CreateDirectory(directoryName);
	}	
}
