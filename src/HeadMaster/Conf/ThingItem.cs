/*
 * Config record for an item parsed from a Hashtable row. Most fields are required integers or
 * strings, while sound and the three handle strings fall back to an empty string when their key is
 * absent. The levels array is copied into a list of integers.
 */
using System.Collections;
using System.Collections.Generic;

namespace HeadMaster.Conf
{
	public class ThingItem
	{
		public int id;
		public string name;
		public string desc;
		public int limit_type;
		public int level_limit;
		public int teach_flag;
		public int use_money;
		public int have_flag;
		public List<int> levels;
		public int count;
		public string sound;
		public string handle_left;
		public string handle_middle;
		public string handle_right;

		public ThingItem(Hashtable table)
		{
			this.id = int.Parse(table["id"].ToString());
			this.name = table["name"].ToString();
			this.desc = table["desc"].ToString();
			this.limit_type = int.Parse(table["limit_type"].ToString());
			this.level_limit = int.Parse(table["level_limit"].ToString());
			this.teach_flag = int.Parse(table["teach_flag"].ToString());
			this.use_money = int.Parse(table["use_money"].ToString());
			this.have_flag = int.Parse(table["have_flag"].ToString());
			this.count = int.Parse(table["count"].ToString());
			this.sound = !table.ContainsKey("sound") ? string.Empty : table["sound"].ToString();
			this.handle_left = !table.ContainsKey("handle_left") ? string.Empty : table["handle_left"].ToString();
			this.handle_middle = !table.ContainsKey("handle_middle") ? string.Empty : table["handle_middle"].ToString();
			this.handle_right = !table.ContainsKey("handle_right") ? string.Empty : table["handle_right"].ToString();

			this.levels = new List<int>();
			// The as cast gives null when levels is absent or not an ArrayList, and reading
			// list.Count then throws, so every row needs a levels array.
			ArrayList list = table["levels"] as ArrayList;
			for(int i = 0 ; i < list.Count ; ++i)
			{
				this.levels.Add(int.Parse(list[i].ToString()));
			}
		}
	}
}
