using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Reads a whole text file into lines; ReadAll closes the reader when it is done.
/// </summary>
public class FileReader
{
		StreamReader reader;
		string path;
		List<string> list;
		public FileReader(string path){
				this.path = path;
				reader = new StreamReader (path);
		}
		public List<string> ReadAll(){
				list = new List<string> ();
				while (!reader.EndOfStream)
						list.Add (reader.ReadLine ());
				reader.Close ();
				return list;
		}
		public string GetLine(int i){
				// Valid only after ReadAll, since list is null until then.
				return list[i];
		}
}
