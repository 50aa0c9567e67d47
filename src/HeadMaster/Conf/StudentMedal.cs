/*
 * Holds one medal event row with selection numbers, a start year, a date kept as separate year,
 * month and day integers, and two reward numbers. Every column is required, and all but name are
 * parsed with int.Parse, so a missing key or non-numeric text makes construction throw.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //学生荣誉事件
    public class StudentMedal
    {
        public int id;
        public int skill;
        public string name;
        public int loop;
        public int total_weight;
        public int start_year;
        public int year;
        public int month;
        public int day;
        public int prestige;
        public int score;

        public StudentMedal(Hashtable table)
        {
            id = int.Parse(table["id"].ToString());
            skill = int.Parse(table["skill"].ToString());
            name = table["name"].ToString();
            loop = int.Parse(table["loop"].ToString());
            total_weight = int.Parse(table["total_weight"].ToString());
            start_year = int.Parse(table["start_year"].ToString());
            year = int.Parse(table["year"].ToString());
            month = int.Parse(table["month"].ToString());
            day = int.Parse(table["day"].ToString());
            prestige = int.Parse(table["prestige"].ToString());
            score = int.Parse(table["score"].ToString());
        }
    }
}
