/*
 * Holds one row with a rate and a score range from score_down to score_up; all three are required
 * integer columns.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //考试第一名的情绪影响
    public class StudentFirst
    {
        public int rate;
        public int score_down;
        public int score_up;

        public StudentFirst(Hashtable table)
        {
            rate = int.Parse(table["rate"].ToString());
            score_down = int.Parse(table["score_down"].ToString());
            score_up = int.Parse(table["score_up"].ToString());
        }
    }
}
