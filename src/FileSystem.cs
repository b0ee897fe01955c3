using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using Newtonsoft.Json;

/// <summary>
/// File save and load using Json data serialization
/// </summary>
public class FileSystem
{
	// instance
	public static FileSystem _instance;

	private StreamWriter writer;
	private StreamReader reader;
	
	// default file save path
	public string defaultFilePath { get; private set; }

	// for record saved file paths
	private System.Collections.Generic.HashSet<string> savedFiles;

	/// <summary>
	/// Setup the file save path due to different file systems
	/// </summary>
	public FileSystem ()
	{
		// for get the data path
		defaultFilePath = Application.dataPath;

		// MacOS -> "/test game.app/Contents/../../"
		if (Application.platform == RuntimePlatform.OSXPlayer) {
			// The macOS data path sits inside the .app bundle, so climbing two levels puts save
			// files beside the application bundle.
			defaultFilePath += "/../../";
			// Windows -> "test game_Data/../"
		} else if (Application.platform == RuntimePlatform.WindowsPlayer) {
			// On Windows the data path is the "_Data" folder, so one level up is the folder
			// holding the executable.
			defaultFilePath += "/../";
		}

		// Paths recorded here are only added to, never read back by the shown methods.
		savedFiles = new System.Collections.Generic.HashSet<string>();
	}

	/// <summary>
	/// Get Instance to use file save system
	/// </summary>
	public static FileSystem instance
	{
		// Created lazily on first access with no locking, so first use is expected from a single
		// thread such as Unity's main thread.
		get
		{
			// instance is created for the first time.
			if (_instance == null)
				_instance = new FileSystem();

			return _instance;
		}
	}

	/// <summary>
	/// Returns full paths matching "*.dataType" in the directory only, not in subfolders; throws if
	/// the directory does not exist.
	/// </summary>
	public static string[] SearchFiles (string directory, string dataType)
	{
		return Directory.GetFiles (directory, "*." + dataType);
	}

	/// <summary>
	/// Save file to default path.
	/// </summary>
	/// <param name="obj">Data that you want to save.</param>
	public static void SaveFile (object obj)
	{
		// get unique filename
		System.Guid guid = System.Guid.NewGuid ();

        // save path and filename
        string path = instance.defaultFilePath + "/" + guid.ToString() + ".dat";

        // Each call uses a fresh Guid name, so repeated saves never overwrite and each adds
        // another .dat file that ReadFiles will pick up.
        instance.writer = new StreamWriter(path);

        // The whole object is written as one JSON line; the three-argument ReadFile reads only the
        // first line, so this single-line layout matters.
        instance.writer.WriteLine(JsonConvert.SerializeObject(obj));
		instance.savedFiles.Add (path);

        instance.writer.Close();
	}

	/// <summary>
	/// Save the file to directory with non-specific filename
	/// </summary>
	/// <param name="directory">Directory.</param>
	/// <param name="obj">Object.</param>
	public static void SaveFile (string directory, object obj)
	{
		// get unique filename
		System.Guid guid = System.Guid.NewGuid ();

		// save path and filename
        string path = directory + "/" + guid.ToString() + ".dat";

		// A missing directory is created once and the open is retried; any other IO error
		// propagates to the caller.
		try {
			instance.writer = new StreamWriter (path);
		} catch (System.IO.DirectoryNotFoundException) {
			Directory.CreateDirectory (directory);
			instance.writer = new StreamWriter (path);
		}

        instance.writer.WriteLine(JsonConvert.SerializeObject(obj));
		// This overload records the directory rather than the file path.
		instance.savedFiles.Add (directory);

        instance.writer.Close();
	}

	/// <summary>
	/// Save the file with specific filename in default directory
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="fileName">File name.</param>
	public static void SaveFile (object obj, string fileName)
	{
		// save path and filename
		string path = instance.defaultFilePath + "/" + fileName + ".dat";

		// An existing file of the same name is overwritten.
		instance.writer = new StreamWriter (path);

		instance.writer.WriteLine(JsonConvert.SerializeObject(obj));
		instance.savedFiles.Add (path);

		instance.writer.Close();

	}

	/// <summary>
	/// Save the file with specific filename in directory
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="directory">Directory.</param>
	/// <param name="fileName">File name.</param>
	public static void SaveFile (object obj, string directory, string fileName)
	{
		// get unique filename
		System.Guid guid = System.Guid.NewGuid ();

		// save path and filename
		string path = directory + "/" + fileName + ".dat";

		try {
			instance.writer = new StreamWriter (path);
		} catch (System.IO.DirectoryNotFoundException) {
			Directory.CreateDirectory (directory);
			instance.writer = new StreamWriter (path);
		}
	
		instance.writer.WriteLine(JsonConvert.SerializeObject(obj));
		instance.savedFiles.Add (path);

		instance.writer.Close();
	}

	/// <summary>
	/// Save the file with specific filename in directory and type of file
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="directory">Directory.</param>
	/// <param name="fileName">File name.</param>
	/// <param name="dataType">Data type, without the "."</param>
	public static void SaveFile (object obj, string directory, string fileName, string dataType)
	{
		// get unique filename
		System.Guid guid = System.Guid.NewGuid ();

		// save path and filename
		string path = directory + "/" + fileName + "." + dataType;

		try {
			instance.writer = new StreamWriter (path);
		} catch (System.IO.DirectoryNotFoundException) {
			Directory.CreateDirectory (directory);
			instance.writer = new StreamWriter (path);
		}
	
		instance.writer.WriteLine(JsonConvert.SerializeObject(obj));
		instance.savedFiles.Add (path);

		instance.writer.Close();
	}

	/// <summary>
	/// Read file from path.
	/// </summary>
	/// <returns>Object.</returns>
	/// <param name="path">Path.</param>
	/// <typeparam name="T">Type that you want to get.</typeparam>
	public static T ReadFile<T> (string path)
	{
		// read text from path
		StreamReader readerTemp = new StreamReader (path);
        // Reads the whole file, so multi-line JSON also deserializes here.
        string saveData = readerTemp.ReadToEnd();

		readerTemp.Close ();

		// return T object from saveData
		return JsonConvert.DeserializeObject<T> (saveData);
	}

	/// <summary>
	/// Read all files, and return objects in path.
	/// </summary>
	/// <returns>Objects.</returns>
	/// <typeparam name="T">Type that you want to get.</typeparam>
	public static T[] ReadFiles<T> ()
	{
		// search all files in custom path
        string[] tempFiles = Directory.GetFiles(instance.defaultFilePath, "*.dat");

		// create readed file object by length of files
		T[] objs = new T[tempFiles.Length];

		// loop through all files for read file one by one
		for (int i = 0; i < tempFiles.Length; i++) {
			// Logs every file path read, once per file.
			Debug.Log (tempFiles [i]);

			instance.reader = new StreamReader(tempFiles [i]);
			string saveData = instance.reader.ReadToEnd ();
			instance.reader.Close ();

			// Result order follows Directory.GetFiles, which does not guarantee any sort order; an
			// empty folder yields an empty array.
			objs[i] = JsonConvert.DeserializeObject<T>(saveData);

		}

		// return objects
		return objs;

	}

	/// <summary>
	/// Read all files in directory with file type
	/// </summary>
	/// <param name="directory">Directory.</param>
	/// <param name="dataType">Data type.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T[] ReadFiles<T> (string directory, string dataType)
	{
		// search all files in custom path
        string[] tempFiles = Directory.GetFiles(directory, "*." + dataType);

		// create readed file object by length of files
		T[] objs = new T[tempFiles.Length];

		// loop through all files for read file one by one
		for (int i = 0; i < tempFiles.Length; i++) {
			Debug.Log (tempFiles [i]);

			instance.reader = new StreamReader(tempFiles [i]);
			string saveData = instance.reader.ReadToEnd ();
			instance.reader.Close ();

            objs[i] = JsonConvert.DeserializeObject<T>(saveData);
		}

		// return objects
		return objs;
	}

	/// <summary>
	/// Read single file in directory with file name and type
	/// </summary>
	/// <param name="directory">Directory.</param>
	/// <param name="fileName">File name.</param>
	/// <param name="dataType">Data type.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T ReadFile <T> (string directory, string fileName, string dataType)
	{
		// Any failure is logged and swallowed; the cast then yields null for reference types, and
		// for value types the unboxing of null throws.
		object obj = null;
		try {
            instance.reader = new StreamReader(directory + "/" + fileName + "." + dataType);
            // Only the first line is parsed, matching the single-line form written by SaveFile.
            string saveData = instance.reader.ReadLine();

            obj = JsonConvert.DeserializeObject<T>(saveData);
            
		} catch (System.Exception e) {
			Debug.Log (e);
		} finally {
			// The shared reader field may still hold a stream closed by an earlier call; closing
			// it again has no effect.
			if (instance.reader != null)
				instance.reader.Close ();
		}
		return (T)obj;
	}

	public static void DeleteAll ()
	{
	}

	public static void DeleteAll (string path, string dataType)
	{
	}

	public override string ToString ()
	{
		return string.Format ("Save path : {0}", instance.defaultFilePath);
	}
}
