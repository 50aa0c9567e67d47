/*
 * Holds one row of ranges for a level: study_down to study_up and score_down to score_up. The
 * constructor reads each bound as a required integer and does not check that the lower bound is
 * below the upper one.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //新生成绩随机
    public class ScoreRandom
    {
        public int level;
        public int study_down;
        public int study_up;
        public int score_down;
        public int score_up;

        public ScoreRandom(Hashtable table)
        {
            level = int.Parse(table["level"].ToString());
            study_down = int.Parse(table["study_down"].ToString());
            study_up = int.Parse(table["study_up"].ToString());
            score_down = int.Parse(table["score_down"].ToString());
            score_up = int.Parse(table["score_up"].ToString());
        }
    }
}
