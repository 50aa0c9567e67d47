/*
 * Config record of limits and rates for one id, parsed as integers from a Hashtable row. Every
 * field is read unconditionally, so a missing key or a non-integer value throws during
 * construction.
 */
using System.Collections;

namespace HeadMaster.Conf
{
	public class ThingAppear
	{
		public int id;
		public int down_limit;//数值下限
		public int up_limit;//数值上限
		public int rate;//出现几率:百分之？
		public int keep_down;//指标影响下限
		public int keep_up;//指标影响上限
		public int result_down;//发生事件对出现几率的影响下限
		public int result_up;//发生事件对出现几率的影响上限

		public ThingAppear(Hashtable table)
		{
			this.id = int.Parse(table["id"].ToString());
			this.down_limit = int.Parse(table["down_limit"].ToString());
			this.up_limit = int.Parse(table["up_limit"].ToString());
			this.rate = int.Parse(table["rate"].ToString());
			this.keep_down = int.Parse(table["keep_down"].ToString());
			this.keep_up = int.Parse(table["keep_up"].ToString());
			this.result_down = int.Parse(table["result_down"].ToString());
			this.result_up = int.Parse(table["result_up"].ToString());
		}

	}
}
