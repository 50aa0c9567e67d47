/*
 * Holds one exam event row: timing fields for the exam window, reward numbers, and the list of
 * grades that take part. The scalar columns are required integers or text, and grades must be a
 * list column.
 */
using System.Collections;
using System.Collections.Generic;

namespace HeadMaster.Conf
{
    //考试事件
    public class StudentCtest
    {
        public int id;
        //学生能力
        public int skill;
        public string name;
        //副标题
        public string vice;
        //考试发生时间
        public int start_year;
        public int times_year;
        public int begin_month;
        public int begin_day;
        public int end_month;
        public int end_day;
        public int year_flag;
        //考试奖励
        public int prestige;
        public int score;
        //参考年级
        public List<int> grades;

        public StudentCtest(Hashtable table)
        {
            id = int.Parse(table["id"].ToString());
            skill = int.Parse(table["skill"].ToString());
            name = table["name"].ToString();
            vice = table["vice"].ToString();
            start_year = int.Parse(table["start_year"].ToString());
            times_year = int.Parse(table["times_year"].ToString());
            // The window is stored as separate begin and end month/day pairs; nothing here checks
            // that the end falls after the beginning.
            begin_month = int.Parse(table["begin_month"].ToString());
            begin_day = int.Parse(table["begin_day"].ToString());
            end_month = int.Parse(table["end_month"].ToString());
            end_day = int.Parse(table["end_day"].ToString());
            year_flag = int.Parse(table["year_flag"].ToString());
            prestige = int.Parse(table["prestige"].ToString());
            score = int.Parse(table["score"].ToString());
            // A grades column that is missing or is not an ArrayList leaves al null, and the loop
            // then throws. An empty list gives an exam with no grades.
            ArrayList al = table["grades"] as ArrayList;
            grades = new List<int>();
            for (int i = 0; i < al.Count; i++)
            {
                grades.Add(int.Parse(al[i].ToString()));
            }
        }
    }
}
