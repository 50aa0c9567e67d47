/*
 * Keeps a tally of medals, mapping medal id to count. The tally can be added to, queried and
 * summed, and it is saved and restored through a Hashtable under the "medal" key.
 */
using System.Collections;
using System.Collections.Generic;
using HeadMaster.Base;

namespace HeadMaster.Data
{
	public class MedalData : BasicInfo
	{
		private Dictionary<int, int> _medal_dict;//奖章
		public MedalData()
		{
			_medal_dict = new Dictionary<int, int>();
		}

		public int TotalCount()
		{
			int total = 0;
			// Sums every medal's count, so two ids holding 3 and 2 give 5; an empty dictionary
			// gives 0.
			foreach(var obj in _medal_dict) {
				total += obj.Value;
			}
			return total;
		}

		//增加记录
		public void AddCount(int medal_id, int count)
		{
			// Adds to an existing tally or starts a new one; count is not checked, so a negative
			// value lowers the tally.
			if(_medal_dict.ContainsKey(medal_id)) { _medal_dict[medal_id] += count; }
			else { _medal_dict[medal_id] = count; }
		}
		
		//获取记录
		public int GetCount(int medal_id)
		{
			if(_medal_dict.ContainsKey(medal_id)) { return _medal_dict[medal_id]; }
			else{ return 0; }
		}

		private void Reset()
		{
			_medal_dict.Clear();
		}

		public override void Init()
		{
			Reset();
		}
		
		public override void Init(Hashtable table)
		{
			Reset();
			if(table == null) { return; }
			if(table.ContainsKey("medal")) { HashCodeTool.Decode(table["medal"] as Hashtable, _medal_dict); }
		}

		public override Hashtable Pack()
		{
			return new Hashtable() {
				{"medal", HashCodeTool.Encode(_medal_dict)}
			};
		}
	}
}
