/*
 * Config record that binds a key to one specific year, month and day, parsed from a Hashtable row.
 */
using System.Collections;
using System;

namespace HeadMaster.Conf
{
	public class TriggerPoint
	{
		public string key;
		public int year;
		public int month;
		public int day;

		public TriggerPoint(Hashtable table)
		{
			this.key = table["key"].ToString();
			this.year = Int32.Parse(table["year"].ToString());
			this.month = Int32.Parse(table["month"].ToString());
			this.day = Int32.Parse(table["day"].ToString());
		}
	}
}
