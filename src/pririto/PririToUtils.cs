namespace pririto
{
	public static class PririToUtils
	{
		/// <summary>
		/// The table's entry at the index; past its end the table goes on by its last step, e.g.
		/// { 0, 100, 250 } gives 400 at index 3.
		/// </summary>
		public static long ExtendIntegerTable(int[] table, int index)
		{
			int last = table.Length - 1;
			if (index <= last)
			{
				return table[index];
			}
			return table[last] + (long)(index - last) * (table[last] - table[last - 1]);
		}
	}
}
