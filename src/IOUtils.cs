/*
 * Static, stateless helpers for files and folders, plus JSON and PNG persistence. The folder walks
 * recurse depth-first and handle a folder's own files before its subfolders. JoinFiles packs
 * several files into one blob with a count-and-sizes header, and the SplitFile overloads read that
 * same layout back from memory or from disk. The JSON and copy helpers log their failures and
 * swallow them, while JoinFiles turns a read failure into false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using Newtonsoft.Json;

public static class IOUtils
{
	/// <summary>
	/// Empties the folder: it deletes the folder's files, then recurses into each subfolder and
	/// removes it once it is empty. The folder itself stays in place, now empty.
	/// </summary>
	public static void DeleteFolder (string folderName)
	{
		DirectoryInfo dir = new DirectoryInfo(folderName);
		FileInfo[] fileInfo = dir.GetFiles();
		foreach (FileInfo file in fileInfo)
		{
			file.Delete();
		}		
		DirectoryInfo[] dirInfo = dir.GetDirectories();
		foreach (DirectoryInfo dirSub in dirInfo)
		{
			DeleteFolder(dirSub.FullName);
			dirSub.Delete();
		}
	}

	/// <summary>
	/// Appends the full path of every file under folderName to the caller's list, listing a
	/// folder's own files before those of its subfolders. The list is not cleared first, so
	/// repeated calls keep adding to it.
	/// </summary>
	public static void GetFilesInFolder(string folderName, ref List<string> files)
	{
		DirectoryInfo dir = new DirectoryInfo(folderName);
		FileInfo[] fileInfo = dir.GetFiles();
		foreach (FileInfo file in fileInfo)
			files.Add(file.FullName);
		
		DirectoryInfo[] dirInfo = dir.GetDirectories();
		foreach (DirectoryInfo dirSub in dirInfo)
		{
			GetFilesInFolder(dirSub.FullName, ref files);
		}		
	}

	/// <summary>
	/// Reads the layout JoinFiles writes: an Int32 count, then count Int32 sizes, then the payloads
	/// back to back. For example, a header of 2, 3, 5 followed by 8 bytes yields one 3-byte array
	/// and one 5-byte array.
	/// </summary>
	public static List<byte[]> SplitFile(byte[] data)
	{
		using (MemoryStream stream = new MemoryStream(data))
		{
			List<byte[]> bufs = null;

			using (BinaryReader reader = new BinaryReader(stream))
			{
				var count = reader.ReadInt32();

				bufs = new List<byte[]>(count);

				int[] sizes = new int[count];
				for (int i = 0; i < count; i++)
				{
					sizes[i] = reader.ReadInt32();
				}

				for (int i = 0; i < count; i++)
				{
					bufs.Add(reader.ReadBytes(sizes[i]));
				}
			}

			return bufs;
		}		
	}

	/// <summary>
	/// Reads the same layout as the byte-array overload, but straight from the file.
	/// </summary>
	public static List<byte[]> SplitFile(string filename)
	{
		using (FileStream stream = new FileStream(filename, FileMode.Open))
		{
			List<byte[]> bufs = null;

			using (BinaryReader reader = new BinaryReader(stream))
			{
				var count = reader.ReadInt32();

				bufs = new List<byte[]>(count);

				int[] sizes = new int[count];
				for (int i = 0; i < count; i++)
				{
					sizes[i] = reader.ReadInt32();
				}

				for (int i = 0; i < count; i++)
				{
					bufs.Add(reader.ReadBytes(sizes[i]));
				}
			}

			return bufs;
		}
	}

	/// <summary>
	/// Every input is read into memory before the output is opened, so a failed read logs its
	/// message and returns false without touching the output. Inputs of 3 and 5 bytes produce count
	/// 2, sizes 3 and 5, then the 8 payload bytes, 20 bytes in all.
	/// </summary>
	public static bool JoinFiles(List<string> files, string outputfilename)
	{		
		List<byte[]> bufs = new List<byte[]>(files.Count);
		long totalLength = 0;
		for (int i = 0; i < files.Count; i++)
		{
			try
			{
				byte[] fileBytes = File.ReadAllBytes(files[i]);
				bufs.Add(fileBytes);
				totalLength += fileBytes.Length;
			}
			catch (Exception e)
			{
				UnityEngine.Debug.Log(e.Message);
				return false;
			}
		}

		byte[] buffer = new byte[totalLength];
		int idx = 0;
		for (int i = 0; i < bufs.Count; i++)
		{
			Array.Copy(bufs[i], 0, buffer, idx, bufs[i].Length);
			idx += bufs[i].Length;
		}
		
		using (FileStream stream = new FileStream(outputfilename, System.IO.FileMode.OpenOrCreate))
		{
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				writer.Write(bufs.Count);

				for (int i = 0; i < bufs.Count; i++)
				{
					writer.Write(bufs[i].Length);
				}

				writer.Write(buffer);
			}
		}

		return true;
	}

	/// <summary>
	/// Builds the path one '/'-separated segment at a time and creates each level that is missing,
	/// so "a/b/c" checks "a", then "a/b", then "a/b/c". When absolute is set, the first segment
	/// gets a leading '/'.
	/// </summary>
	public static void CreateFolders(string path, bool absolute = false)
	{
		string[] folders = path.Split('/');
		string currentPath = string.Empty;
		if (absolute)
		{
			folders[0] = "/" + folders[0];
		}

		for (int i = 0; i < folders.Length; i++)
		{
			if (i != 0)
				currentPath += "/";
			currentPath += folders[i];
			if (!Directory.Exists(currentPath))
				Directory.CreateDirectory(currentPath);
		}
	}

	public static void CreateFolder(string folder)
	{
		Directory.CreateDirectory(folder);
	}

	public static bool ExistsFolder(string folder)
	{
		return Directory.Exists(folder);
	}

	/// <summary>
	/// Writes the texture as PNG, replacing any file of that name.
	/// </summary>
	public static void SaveTextureData(UnityEngine.Texture2D texture, string filename)
	{
		File.WriteAllBytes(filename, texture.EncodeToPNG());
	}

	/// <summary>
	/// Reads a PNG or JPG file written by SaveTextureData; the size comes from the image.
	/// </summary>
	public static UnityEngine.Texture2D GetTextureData(string filename)
	{
		UnityEngine.Texture2D texture = new UnityEngine.Texture2D(2, 2);
		texture.LoadImage(File.ReadAllBytes(filename));
		return texture;
	}

	/// <summary>
	/// A missing file returns default(T) with errorMessage null. A read or parse error is logged,
	/// copied into errorMessage, and default(T) is returned.
	/// </summary>
	public static T Deserialize<T>(string path, out string errorMessage)
	{
        JsonSerializerSettings settings = new JsonSerializerSettings();

		errorMessage = null;
		T t = default(T);		
		try
		{
            if (File.Exists(path))
			{
                StreamReader reader = new StreamReader(path, System.Text.Encoding.Default);

                string json = reader.ReadToEnd();
                t = JsonConvert.DeserializeObject<T>(json, settings);
				reader.Close();
			}

		}
        catch (Exception e)
		{
			Dbg.Log.Error(e.Message);
			errorMessage = e.Message;
		}

		return t;
	}

    /// <summary>
    /// Nested calls always pass createTarget as true, so subfolders are created in the target. A
    /// failure, such as an existing file while overwriteExisting is false, is logged and stops the
    /// copy of that one folder only; the parent loop goes on to its next subfolder.
    /// </summary>
    public static void CopyAllFiles(string sourceDir, string targetDir, bool createTarget = false, bool overwriteExisting = false)
	{
		try
		{
			if (createTarget && !Directory.Exists(targetDir))
			{
				Directory.CreateDirectory(targetDir);
			}

			foreach( string fileName in Directory.GetFiles(sourceDir))
			{
				File.Copy(fileName, Path.Combine(targetDir, Path.GetFileName(fileName)), overwriteExisting);
			}

			foreach(string directory in Directory.GetDirectories(sourceDir))
			{
				CopyAllFiles(directory, Path.Combine(targetDir, Path.GetFileName(directory)), true, overwriteExisting);
			}
		}
		catch (Exception ex)
		{
			Dbg.Log.Error("IOUtils.CopyAllFiles() exception: " + ex.Message);
		}
	}

	public static string Serialize<T>(T obj)
	{
		return JsonConvert.SerializeObject(obj, Formatting.Indented);
	}

    public static void Serialize<T>(T obj, string filename)
    {
        // Serialization runs outside the try, so its errors reach the caller; only errors while
        // writing the file are logged and swallowed.
        var data = JsonConvert.SerializeObject(obj, Formatting.Indented);

		try
		{			
            StreamWriter s = new StreamWriter(filename);
            s.AutoFlush = true;
			s.Write(data);
            s.Close();        
		}
        catch (Exception e)
        {
			Dbg.Log.Error(e.Message);
        }
    }

	public static List<string> LoadTextFileByLines(string path)
	{
		FileInfo theSourceFile = new FileInfo (path);

		StreamReader reader = theSourceFile.OpenText ();

		// Set to a non-null value only so the loop is entered; ReadLine returns null at end of
		// file, which ends the loop.
		string text = " ";
		List<string> lines = new List<string>();
		while (text != null) 
		{
			text = reader.ReadLine ();
			if(text != null)
				lines.Add(text);
			
		}
		reader.Close();
		
		return lines;
	}

	public static void Save(string text, string filename)
	{
		System.IO.File.WriteAllText(filename, text);
	}

	public static bool IsDirectory(string path)
	{
		FileAttributes attr = File.GetAttributes(path);

		return (attr & FileAttributes.Directory) == FileAttributes.Directory;
	}
}    
