/*
 * Config record of a key with a begin and an end month and day, all parsed from a Hashtable row;
 * it stores no year, and the values are parsed here without any range check.
 */
using System.Collections;
using System;

namespace HeadMaster.Conf
{
	public class TriggerFixed
	{
		public string key;
		public int begin_month;
		public int begin_day;
		public int end_month;
		public int end_day;

		public TriggerFixed(Hashtable table)
		{
			this.key = table["key"].ToString();
			this.begin_month = Int32.Parse(table["begin_month"].ToString());
			this.begin_day = Int32.Parse(table["begin_day"].ToString());
			this.end_month = Int32.Parse(table["end_month"].ToString());
			this.end_day = Int32.Parse(table["end_day"].ToString());
		}
	}
}
