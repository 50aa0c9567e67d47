/*
 * Two config row types layered by inheritance. Building the outer type runs the base chain first,
 * so the weights, the level list and school_level are all read before the cost list.
 */
using System.Collections;
using System.Collections.Generic;

namespace HeadMaster.Conf
{
    //员工工资(员工学校登记随机)
    public class Employ1Random : Employ2Random
    {
        public List<int> costs;

        public Employ1Random(Hashtable table)
            : base(table)
        {
            costs = new List<int>();
            // A cost column that is missing or is not a list leaves al null, and the loop then
            // throws.
            ArrayList al = table["cost"] as ArrayList;
            for (int i = 0; i < al.Count; i++)
            {
                costs.Add(int.Parse(al[i].ToString()));
            }
        }
    }

    //员工登记的随机因子(用于员工工资随机选择)
    public class Employ2Random : LevelWeight
    {
        public int school_level;

        public Employ2Random(Hashtable table)
            : base(table)
        {
            school_level = int.Parse(table["school_level"].ToString());
        }
    }
}
