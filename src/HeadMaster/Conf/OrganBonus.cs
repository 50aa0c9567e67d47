/*
 * Holds a level, a flat money amount, and a map from one list of integers to another, all parsed
 * from one row.
 */
using System.Collections;
using System.Collections.Generic;

namespace HeadMaster.Conf
{
    //社团领导加成
    public class OrganBonus
    {
        public int level; //加成等级
        public int money; //+被领导社团的经费
        public Dictionary<int, int> admits; //领导的社团等级加成值(社团等级，整数加成)

        public OrganBonus(Hashtable table)
        {
            level = int.Parse(table["level"].ToString());
            money = int.Parse(table["money"].ToString());
            admits = new Dictionary<int, int>();
            ArrayList admit_list = table["admits"] as ArrayList;
            ArrayList money_list = table["moneys"] as ArrayList;
            // Pairs admits[i] with moneys[i], and moneys sets the count. So admits [1, 2] with
            // moneys [10, 20] gives {1: 10, 2: 20}, while an admits list shorter than moneys
            // throws.
            for (int i = 0; i < money_list.Count; i++)
            {
                admits[int.Parse(admit_list[i].ToString())] = int.Parse(money_list[i].ToString());
            }
        }
    }
}
