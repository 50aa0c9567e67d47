/*
 * Holds one rating band: a level, its name, a feel range given by down_feel and up_feel, and a
 * bonus_add value. All of these are required columns parsed from one row.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //社团评级
    public class OrganiseFeel
    {
        //评级等级
        public int level;
        //等级名称
        public string name;
        //情绪区间
        public int down_feel;
        public int up_feel;
        //等级奖励概率加成
        public int bonus_add;

        public OrganiseFeel(Hashtable table)
        {
            level = int.Parse(table["level"].ToString());
            name = table["name"].ToString();
            down_feel = int.Parse(table["down_feel"].ToString());
            up_feel = int.Parse(table["up_feel"].ToString());
            bonus_add = int.Parse(table["bonus_add"].ToString());
        }
    }
}
