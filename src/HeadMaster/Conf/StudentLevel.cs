/*
 * Holds one student level row of weights, skill and study bounds, and limits. Every column is
 * required, and all values except name and study_balance are integers.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //学生基础能力表
    public class StudentLevel
    {
        public int level;
        public string name;
        public int skill_weight;
        public int skill_down;
        public int skill_up;
        public int down_next;
        public int up_next;
        public int study_rate;
        public float study_balance;
        public int down_limit;
        public int up_limit;

        public StudentLevel(Hashtable table)
        {
            level = int.Parse(table["level"].ToString());
            name = table["name"].ToString();
            skill_weight = int.Parse(table["skill_weight"].ToString());
            skill_down = int.Parse(table["skill_down"].ToString());
            skill_up = int.Parse(table["skill_up"].ToString());
            down_next = int.Parse(table["down_next"].ToString());
            up_next = int.Parse(table["up_next"].ToString());
            study_rate = int.Parse(table["study_rate"].ToString());
            // study_balance alone is parsed with float.Parse, which follows the current culture.
            // Its text must therefore use that culture's decimal separator.
            study_balance = float.Parse(table["study_balance"].ToString());
            down_limit = int.Parse(table["down_limit"].ToString());
            up_limit = int.Parse(table["up_limit"].ToString());
        }
    }
}
