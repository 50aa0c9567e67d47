/*
 * Holds one initial staffing row: a level, a subject and a count, all required integer columns
 * parsed from text.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //学校教师初始化
    public class TeacherInit
    {
        public int level;
        public int subject;
        public int count;
        public TeacherInit(Hashtable table)
        {
            level = int.Parse(table["level"].ToString());
            subject = int.Parse(table["subject"].ToString());
            count = int.Parse(table["count"].ToString());
        }
    }
}
