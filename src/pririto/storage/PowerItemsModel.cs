using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace pririto.storage
{
	/// <summary>
	/// The power items (powerups) a purchase can hand out: their ids under "items".
	/// </summary>
	public class PowerItemsModel : JsonDictionary
	{
		public const string KEY = "power_items";

		public PowerItemsModel(IDictionary data) : base(data)
		{
		}

		/// <summary>The ids of amount items drawn at random; an item may come more than once.</summary>
		public static IList GetSample(int amount)
		{
			IList items = ((PowerItemsModel)App.Storage.getData(KEY)).getList("items");
			List<string> sample = new List<string>();
			for (int i = 0; i < amount; i++)
			{
				sample.Add(items[Random.Range(0, items.Count)].ToString());
			}
			return sample;
		}
	}
}
