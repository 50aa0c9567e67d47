/*
 * Parses the weight array of a Hashtable row into a list and keeps its running sum; for weights 3,
 * 5 and 2, total_weight ends at 10.
 */
using System.Collections;
using System.Collections.Generic;

namespace HeadMaster.Conf
{
	public class WeightObject
	{
		public List<int> weights;
		public int total_weight;

		public WeightObject(Hashtable table)
		{
			this.total_weight = 0;
			this.weights = new List<int>();
			ArrayList list = table["weight"] as ArrayList;
			for(int i = 0 ; i < list.Count ; ++i )
			{
				int weight = int.Parse(list[i].ToString());
				this.weights.Add(weight);
				this.total_weight += weight;
			}
		}
	}
}
