/*
 * Holds one row of six required integer columns for a grade: an id, a rate range from down_rate to
 * up_rate, a total_weight and a max_count. Each value is parsed from text.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //班级名次获取随机名次
    public class StudentCcalc
    {
        public int id;
        public int grade;
        public int down_rate;
        public int up_rate;
        public int total_weight;
        public int max_count;

        public StudentCcalc(Hashtable table)
        {
            id = int.Parse(table["id"].ToString());
            grade = int.Parse(table["grade"].ToString());
            down_rate = int.Parse(table["down_rate"].ToString());
            up_rate = int.Parse(table["up_rate"].ToString());
            total_weight = int.Parse(table["total_weight"].ToString());
            max_count = int.Parse(table["max_count"].ToString());
        }
    }
}
