/*
 * Holds one sponsorship row keyed by school level and level, with a money amount and prompt text.
 * All four columns are required.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //学校赞助(每月计算一次)
    public class SchoolSponsor
    {
        public int school_level;
        public int level;
        public int money;
        public string prompt;

        public SchoolSponsor(Hashtable table)
        {
            school_level = int.Parse(table["school_level"].ToString());
            level = int.Parse(table["level"].ToString());
            money = int.Parse(table["money"].ToString());
            prompt = table["prompt"].ToString();
        }
    }
}
