using System.Collections;

namespace pririto.storage
{
	/// <summary>
	/// The game's scrapbook data, kept by the storage under SlotsApp.SCRAPBOOKS.
	/// </summary>
	public class ScrapbooksModel : JsonDictionary
	{
		public ScrapbooksModel(IDictionary data) : base(data)
		{
		}
	}
}
