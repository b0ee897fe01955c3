/*
 * Writes objects as one JSON line each to directory/fileName.dataType; Finish must be called to
 * close the writer and flush the file. Without append an existing file is overwritten.
 */
using UnityEngine;
using System.IO;
using System;
using Newtonsoft.Json;

public class FileBuilder
{
		StreamWriter writer;
		string path;

		public FileBuilder(string directory, string fileName, string dataType, bool append = false){
				path = directory + "/" + fileName + "." + dataType;
				try{
						if(append){
								if (File.Exists (path)) {
										writer = File.AppendText (path);
								} else {
										writer = new StreamWriter (path);
								}
						} else {
								writer = new StreamWriter (path);
						}
				}catch (DirectoryNotFoundException) {
						Directory.CreateDirectory (directory);
						writer = new StreamWriter (path);
				}
		}
		public void Append(System.Object obj){
				writer.WriteLine (JsonConvert.SerializeObject(obj));
		}
		public void Finish(){
				if (writer != null) {
						writer.Close ();
				}
		}
}
