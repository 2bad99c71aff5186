using System;
using System.Collections;
using System.Collections.Generic;
using pririto.storage.utils;

namespace pririto.storage
{
	/// <summary>
	/// The game's data models by key. A key's model is made on first use from the data saved under
	/// the key, else from the data shipped at the config's ResourcesDataPath/key. The knobs and the
	/// power items are always known; a game registers its own keys.
	/// </summary>
	public class StorageManager
	{
		private const string KNOBS = "knobs";

		private readonly Dictionary<string, Type> modelTypes = new Dictionary<string, Type>();
		private readonly Dictionary<string, JsonDictionary> models = new Dictionary<string, JsonDictionary>();

		public StorageManager()
		{
			RegisterDataPath(KNOBS, typeof(KnobsModel));
			RegisterDataPath(PowerItemsModel.KEY, typeof(PowerItemsModel));
		}

		/// <summary>Registers the model type (a JsonDictionary made from an IDictionary) of a key.</summary>
		public void RegisterDataPath(string key, Type modelType)
		{
			modelTypes[key] = modelType;
		}

		/// <summary>The key's model, or null when the key has no type or no data.</summary>
		public JsonDictionary getData(string key)
		{
			JsonDictionary model;
			if (!models.TryGetValue(key, out model) && modelTypes.ContainsKey(key))
			{
				DataStoring storing = new DataStoring();
				IDictionary data = storing.LoadData(key) ?? storing.LoadFromResources(App.Config.ResourcesDataPath + "/" + key);
				model = data == null ? null : (JsonDictionary)Activator.CreateInstance(modelTypes[key], data);
				models[key] = model;
			}
			return model;
		}
	}
}
