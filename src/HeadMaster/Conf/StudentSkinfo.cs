/*
 * Holds one sign-up row with an id, a name, and two integer limits, count_limit and point_limit.
 * Every column is required.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //学生报名表
    public class StudentSkinfo
    {
        public int id;
        public string name;
        public int count_limit;
        public int point_limit;

        public StudentSkinfo(Hashtable table)
        {
            id = int.Parse(table["id"].ToString());
            name = table["name"].ToString();
            count_limit = int.Parse(table["count_limit"].ToString());
            point_limit = int.Parse(table["point_limit"].ToString());
        }
    }
}
