/*
 * Holds one test row: texts for its name, description and middle label, a trigger date split into
 * year_flag, month and day, a reward, and a grade_day value.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //学生考级
    public class StudentTest
    {
        public int id;
        public string name;
        public string desc;
        public string middle;
        //触发时机
        public int start_year;
        public int year_flag;
        public int month;
        public int day;
        //奖励
        public int reward;
        //年级期间不考试
        public int grade_day;

        public StudentTest(Hashtable table)
        {
            id = int.Parse(table["id"].ToString());
            name = table["name"].ToString();
            // Unlike the optional labels in the dialog rows, desc and middle are required here, so
            // a row missing either makes construction throw.
            desc = table["desc"].ToString();
            middle = table["middle"].ToString();
            start_year = int.Parse(table["start_year"].ToString());
            year_flag = int.Parse(table["year_flag"].ToString());
            month = int.Parse(table["month"].ToString());
            day = int.Parse(table["day"].ToString());
            reward = int.Parse(table["reward"].ToString());
            grade_day = int.Parse(table["grade_day"].ToString());
        }
    }
}
