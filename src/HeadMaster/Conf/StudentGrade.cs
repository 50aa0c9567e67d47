/*
 * Holds one grade row: the grade number, its name, a press_point value, and a span given by
 * start_day and total_day. Only name is text; the rest are required integers.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //学生的年级
    public class StudentGrade
    {
        public int grade;
        public string name;
        public int press_point;
        public int start_day;
        public int total_day;

        public StudentGrade(Hashtable table)
        {
            grade = int.Parse(table["grade"].ToString());
            name = table["name"].ToString();
            press_point = int.Parse(table["press_point"].ToString());
            start_day = int.Parse(table["start_day"].ToString());
            total_day = int.Parse(table["total_day"].ToString());
        }
    }
}
