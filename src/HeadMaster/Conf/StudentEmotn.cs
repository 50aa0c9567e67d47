/*
 * Holds one grade's emotion row: a limit range from down_limit to up_limit and a change range from
 * down_change to up_change. All are required integers parsed from text.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //学生情绪基础数据
    public class StudentEmotn
    {
        public int grade;
        public int down_limit;
        public int up_limit;
        public int down_change;
        public int up_change;

        public StudentEmotn(Hashtable table)
        {
            grade = int.Parse(table["grade"].ToString());
            down_limit = int.Parse(table["down_limit"].ToString());
            up_limit = int.Parse(table["up_limit"].ToString());
            down_change = int.Parse(table["down_change"].ToString());
            up_change = int.Parse(table["up_change"].ToString());
        }
    }
}
