/*
 * Gives callers one shared object for testing, deleting, copying, counting, writing and reading
 * files by directory and name. Save folders come from Unity's persistent data path plus the
 * current Steam account ID. Writes create the parent directory through checkDirectory, then write
 * part of a byte array at a byte offset.
 */
using System.IO;
using UnityEngine;

public class FileManager
{
	/// <summary>
	/// Created eagerly; the private constructor leaves Instance as the only way to reach the
	/// instance methods.
	/// </summary>
	private static FileManager instance = new FileManager ();

	public static FileManager Instance {

		get { return instance; }

	}

	public static string SavePath { 
		get {
            Steamworks.CSteamID steamID = Steamworks.SteamUser.GetSteamID();
            string path = Application.persistentDataPath;

            // A path without a "/LocalLow/" segment passes through unchanged.
            path = path.Replace("/LocalLow/", "/Local/");
            // For account ID 12345 this ends in "/Saved/SaveGames/12345", a directory path with no
            // file name.
            string savename = path + "/Saved/SaveGames/" + steamID.GetAccountID().m_AccountID;
            return savename;
        
		} 
	}

    public static string SaveTemporaryPath
    {
        get
        {
            Steamworks.CSteamID steamID = Steamworks.SteamUser.GetSteamID();
            string path = Application.persistentDataPath;

            path = path.Replace("/LocalLow/", "/Local/");
            string savename = path + "/Saved/SaveTemporary/" + steamID.GetAccountID().m_AccountID;
            return savename;

        }
    }

    public static string DataPath { 
		get {

			return Application.dataPath; 

		} 
	}

	public static string PersistentPath { 

		get{
			return Application.persistentDataPath;
		}

	}

	public static string StreamingAssetsPath { get { return Application.streamingAssetsPath; } }
	public static string TemporaryPath { get { return Application.temporaryCachePath; } }


	//*************************************************************************
	//constractor

	private FileManager () {
	}

	//*************************************************************************
	//public

	public bool CheckFile ( string dir_path, string filename ){

		// Unlike Write and Read, an empty dir_path is not special-cased, so the path becomes "/"
		// plus the file name.
		string full_path = dir_path + "/" + filename;

		if( !File.Exists(full_path) ){
			return false;
		}

		return true;
	}

	//-------------------------------------------------------------------------
	public bool Delete ( string dir_path, string filename ){

		string full_path = dir_path + "/" + filename;

		if( !File.Exists(full_path) ){
			return false;
		}

		File.Delete(full_path);

		return true;
	}

	//-------------------------------------------------------------------------
	public bool Copy( string src_path, string dst_path, bool overwrite = true){

		if( !File.Exists(src_path) ){
			return false;
		}

		// Creates the destination's parent directory first; with overwrite false, File.Copy throws
		// if the destination already exists.
		checkDirectory (dst_path);

		File.Copy (src_path, dst_path, overwrite);

		return true;
	}

	//-------------------------------------------------------------------------
	public bool FileExists( string path ){

		if(!File.Exists(path)){
			return false;
		}

		return true;
	}

	//-------------------------------------------------------------------------
	void checkDirectory ( string path ){

		// True for any path whose last '.' is not at index 0, including paths with no dot (-1).
		// Such a path is treated as a file, and its parent is the text before the last '/'. A
		// path without '/' has no parent to create.
		if (path.LastIndexOf('.') != 0) {

			// For "Saved/a.bin" the last dot is at 7 and the slash at 5, so "Saved" is created;
			// for ".cfg" the else branch creates ".cfg" as a directory.
			int slash = path.LastIndexOf ('/');
			string directory = slash >= 0 ? path.Substring (0, slash) : string.Empty;

			if (directory.Length > 0 && !Directory.Exists (directory)) {

				Directory.CreateDirectory (directory);
			}

		} else {

			if (!Directory.Exists (path)) {

				Directory.CreateDirectory (path);
			}
		}
	}

	//-------------------------------------------------------------------------
	public int FileCount(string dir_path, string search_pattern = null ){

		if(!Directory.Exists(dir_path)){
			return 0;
		}

		DirectoryInfo di = new DirectoryInfo(dir_path);

		if(search_pattern == null){
			return di.GetFiles().Length;
		}

		return di.GetFiles(search_pattern).Length;
	}

	//-------------------------------------------------------------------------
	public bool Write(string dir_path, string filename, System.IO.Stream stream, int seek = 0, int buffer_offset = 0, int buffer_length = 0) {

		// Rewinds and reads the whole stream into an array; disposing the BinaryReader also closes
		// the caller's stream.
		stream.Position = 0;

		using (System.IO.BinaryReader reader = new System.IO.BinaryReader(stream)) {

			byte[] data = reader.ReadBytes ((int) stream.Length);

			return this.Write (dir_path, filename, data, seek, buffer_offset, buffer_length);
		}
	}

	//-------------------------------------------------------------------------
	public bool Write(string dir_path, string filename, byte[] data, int seek = 0, int buffer_offset = 0, int buffer_length = 0) {

		// A name whose last dot is its first character, such as ".dat", or null data is refused
		// before any disk access.
		if (filename.LastIndexOf ('.') == 0 || data == null) {
			return false;
		}

		string fileFullPath = string.Empty;

		if (dir_path.Length > 0) {

			fileFullPath = dir_path + "/" + filename;

		} else {

			fileFullPath = filename;
		}

		checkDirectory (fileFullPath);

		bool ret = true;

		// A write from the start replaces the file; a write at a seek keeps the bytes around its range.
		System.IO.FileMode	fileMode = seek == 0 ? System.IO.FileMode.Create : System.IO.FileMode.OpenOrCreate;

		// Zero length means the whole array; with a nonzero buffer_offset the check below then
		// fails, e.g. 10 bytes at offset 4 gives 14 > 10.
		if (buffer_length == 0) {
			buffer_length = data.Length;
		}

		// Offset 2 with length 5 on a 6-byte array gives 7 > 6 and returns false, though
		// checkDirectory has already run by this point.
		if (buffer_offset + buffer_length > data.Length) {
			return false;
		}

		using (System.IO.FileStream stream = new System.IO.FileStream (fileFullPath, fileMode, System.IO.FileAccess.ReadWrite)) {
			using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter (stream)) {

				try {

					writer.Seek (seek, System.IO.SeekOrigin.Begin);
					writer.Write (data, buffer_offset, buffer_length);

					return ret;

				} catch (System.IO.IOException e) {

					// Only IOException is caught here; it is logged and reported as false.
					Debug.Log ("FilesManager:" + e);
					return false;
				}
			}
		}
	}

	//-------------------------------------------------------------------------
	public  byte[] Read(string dir_path, string filename, int seek = 0, int buffer_length = 0) {

		string fileFullPath = string.Empty;

		if (dir_path.Length > 0) {

			fileFullPath = dir_path + "/" + filename;

		} else {

			fileFullPath = filename;
		}

		// A missing file returns null, not an empty array.
		if (!System.IO.File.Exists (fileFullPath)) {

			return null;
		}

		byte[] data = null;
		using (System.IO.FileStream stream = new System.IO.FileStream (fileFullPath, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {

			stream.Seek (seek, System.IO.SeekOrigin.Begin);

			using (System.IO.BinaryReader reader = new System.IO.BinaryReader (stream)) {

				try {

					// This is the total file length, not what remains after the seek; ReadBytes
					// stops at the end, so a 100-byte file read from 40 with length 0 yields 60
					// bytes.
					int length = (int)reader.BaseStream.Length;

					if (buffer_length == 0) {

						buffer_length = length;

					} else {

						if (buffer_length > length) {

							buffer_length = length;
						}
					}

					data = reader.ReadBytes (buffer_length);

					return data;

				} catch (System.IO.IOException e) {

					// data is still null here, because it is assigned only when ReadBytes returns.
					Debug.Log ("FilesManager:" + e);
					return data;
				}
			}
		}
	}

}
