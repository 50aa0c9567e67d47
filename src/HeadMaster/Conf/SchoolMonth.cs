/*
 * Holds one month's calendar row: the month, its study day count, and a day value for each grade.
 */
using System.Collections.Generic;
using System.Collections;

namespace HeadMaster.Conf
{
    //学校每月的工作时间日历
    public class SchoolMonth
    {
        public int month;//月份
        public int study_day;//月份上课天数
        public Dictionary<int, int> grade_days;//年级值班日期

        public SchoolMonth(Hashtable table)
        {
            month = int.Parse(table["month"].ToString());
            study_day = int.Parse(table["study_day"].ToString());
            grade_days = new Dictionary<int, int>();
            // Keys 1 to 3 are always present in grade_days; a missing grade1, grade2 or grade3
            // column becomes 0 instead of throwing.
            for (int i = 1; i <= 3; i++)
            {
                string key = "grade" + i;
                if (!table.ContainsKey(key))
                    grade_days[i] = 0;
                else
                    grade_days[i] = int.Parse(table[key].ToString());
            }
        }
    }
}
