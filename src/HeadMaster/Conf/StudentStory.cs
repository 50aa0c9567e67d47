/*
 * Holds one story event row: a skill and the skill range it applies to, a requirement value, a
 * start year and two reward numbers. All columns are required, and only name is text.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //学生故事事件
    public class StudentStory
    {
        public int id;
        //对应技能
        public int skill;
        public string name;
        //技能区间
        public int skill_down;
        public int skill_up;
        //性格要求
        public int qualt_limit;
        //年份(某年以后才会有的事件, 这样发生的事件就够随机了)
        public int start_year;
        //奖励
        public int prestige;
        public int score;

        public StudentStory(Hashtable table)
        {
            id = int.Parse(table["id"].ToString());
            skill = int.Parse(table["skill"].ToString());
            name = table["name"].ToString();
            // The bounds are read as given; a row with skill_down above skill_up is accepted here
            // without error.
            skill_down = int.Parse(table["skill_down"].ToString());
            skill_up = int.Parse(table["skill_up"].ToString());
            qualt_limit = int.Parse(table["qualt_limit"].ToString());
            start_year = int.Parse(table["start_year"].ToString());
            prestige = int.Parse(table["prestige"].ToString());
            score = int.Parse(table["score"].ToString());
        }
    }
}
