/*
 * Holds one admission band row for a level: a score range, a name, and per_prestige and per_score
 * values. Every column is required, and the five numbers are parsed with int.Parse.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //学校名气效果
    public class StudentAdmit
    {
        public int level;
        public string name;
        public int score_down;
        public int score_up;
        public int per_prestige;
        public int per_score;

        public StudentAdmit(Hashtable table)
        {
            level = int.Parse(table["level"].ToString());
            name = table["name"].ToString();
            score_down = int.Parse(table["score_down"].ToString());
            score_up = int.Parse(table["score_up"].ToString());
            per_prestige = int.Parse(table["per_prestige"].ToString());
            per_score = int.Parse(table["per_score"].ToString());
        }
    }
}
