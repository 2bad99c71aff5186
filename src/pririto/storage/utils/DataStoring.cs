using System.Collections;
using System.IO;
using MiniJSON;
using UnityEngine;

namespace pririto.storage.utils
{
	/// <summary>
	/// Reads and writes JSON data: the game's own saves as files in the persistent data folder,
	/// and the data shipped with the game as TextAssets in Resources.
	/// </summary>
	public class DataStoring
	{
		public void SaveData(IDictionary data, string path)
		{
			File.WriteAllText(SavePath(path), Json.Serialize(data));
		}

		/// <summary>The saved data, or null when nothing was saved there.</summary>
		public IDictionary LoadData(string path)
		{
			string file = SavePath(path);
			return File.Exists(file) ? Json.Deserialize(File.ReadAllText(file)) as IDictionary : null;
		}

		/// <summary>The shipped data, or null when Resources has no TextAsset there.</summary>
		public IDictionary LoadFromResources(string path)
		{
			TextAsset asset = Resources.Load(path) as TextAsset;
			return asset == null ? null : Json.Deserialize(asset.text) as IDictionary;
		}

		private static string SavePath(string path)
		{
			return Path.Combine(Application.persistentDataPath, path + ".json");
		}
	}
}
