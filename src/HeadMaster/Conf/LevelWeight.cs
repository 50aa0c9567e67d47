/*
 * Extends WeightObject with a list of integers parsed from the row's level column, which must be a
 * list. This parsing runs after the base constructor.
 */
using System.Collections;
using System.Collections.Generic;

namespace HeadMaster.Conf
{
    //登记的叠加因子(随机名称，参数level)
    public class LevelWeight : WeightObject
    {
        public List<int> levels;
        public LevelWeight(Hashtable table)
            : base(table)
        {
            levels = new List<int>();
            ArrayList al = table["level"] as ArrayList;
            for (int i = 0; i < al.Count; i++)
            {
                levels.Add(int.Parse(al[i].ToString()));
            }
        }
    }
}
