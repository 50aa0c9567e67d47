/*
 * Config record for one result row, parsed from a Hashtable. rid, id, handle, weight, both flags
 * and both effect fields are required integers, while desc, middle and sound are optional and
 * become empty strings when absent; Int32.Parse and int.Parse are the same method.
 */
using System.Collections;
using System;

namespace HeadMaster.Conf
{
	public class ThingResult
	{
		public int rid;
		public int id;
		public int handle;
		public int weight;
		public string desc;
		public string middle;
		public string sound;
		public int add_flag;
		public int up_flag;
		public int effect_type;
		public int effect_value;

		public ThingResult(Hashtable table)
		{
			this.rid = int.Parse(table["rid"].ToString());
			this.id = int.Parse(table["id"].ToString());
			this.handle = int.Parse(table["handle"].ToString());
			this.weight = int.Parse(table["weight"].ToString());
			this.desc = !table.ContainsKey("desc") ? string.Empty : table["desc"].ToString();
			this.middle = !table.ContainsKey("middle") ? string.Empty : table["middle"].ToString();
			this.sound = !table.ContainsKey("sound") ? string.Empty : table["sound"].ToString();
			this.add_flag = Int32.Parse(table["add_flag"].ToString());
			this.up_flag = Int32.Parse(table["up_flag"].ToString());
			this.effect_type = int.Parse(table["effect_type"].ToString());
			this.effect_value = int.Parse(table["effect_value"].ToString());
		}

	}
}
