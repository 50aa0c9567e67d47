/*
 * Config record that pairs a level with money and feel values, each parsed as an integer from a
 * Hashtable row.
 */
using System.Collections;

namespace HeadMaster.Conf
{
	public class TestBonus
	{
		public int level;
		public int money;
		public int feel;

		public TestBonus(Hashtable table)
		{
			this.level = int.Parse(table["level"].ToString());
			this.money = int.Parse(table["money"].ToString());
			this.feel = int.Parse(table["feel"].ToString());
		}
	}
}
