/*
 * Two config row types read from Hashtable rows. One holds flat integer rewards for a level; the
 * other also pairs two parallel lists into a map from an integer to a float.
 */
using System.Collections;
using System.Collections.Generic;

namespace HeadMaster.Conf
{
    //高考结果奖励
    public class HtestBonus
    {
        public int level;
        public int tea_money;
        public int tea_feel;
        public int stu_money;
        public int stu_feel;
        public int fir_money;
        public int fir_feel;

        public HtestBonus(Hashtable table)
        {
            level = int.Parse(table["level"].ToString());
            tea_money = int.Parse(table["tea_money"].ToString());
            tea_feel = int.Parse(table["tea_feel"].ToString());
            stu_money = int.Parse(table["stu_money"].ToString());
            stu_feel = int.Parse(table["stu_feel"].ToString());
            fir_money = int.Parse(table["fir_money"].ToString());
            fir_feel = int.Parse(table["fir_feel"].ToString());
        }
    }

    //高考发布结果
    public class HtestSpread
    {
        public int level;
        public int first_money;
        public int first_repute;
        public int admit_money;
        public int admit_repute;
        public Dictionary<int, float> admits;

        public HtestSpread(Hashtable table)
        {
            level = int.Parse(table["level"].ToString());
            first_money = int.Parse(table["first_money"].ToString());
            first_repute = int.Parse(table["first_repute"].ToString());
            admit_money = int.Parse(table["admit_money"].ToString());
            admit_repute = int.Parse(table["admit_repute"].ToString());
            admits = new Dictionary<int, float>();
            ArrayList admit_list = table["admits"] as ArrayList;
            ArrayList repute_list = table["reputes"] as ArrayList;
            // The loop length comes from reputes, so admits needs at least as many entries or
            // indexing throws. With admits [1, 2] and reputes [0.5, 0.8], the map becomes {1: 0.5,
            // 2: 0.8}, and a repeated admit value keeps the later float.
            for (int i = 0; i < repute_list.Count; i++)
            {
                admits[int.Parse(admit_list[i].ToString())] = float.Parse(repute_list[i].ToString());
            }
        }
    }
}
