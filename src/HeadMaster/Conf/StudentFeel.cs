/*
 * Holds one student rating band: a level, a name and a feel range, each a required column. The
 * three numbers are parsed with int.Parse.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //学生评价
    public class StudentFeel
    {
        //评级
        public int level;
        //名称
        public string name;
        //区间
        public int down_feel;
        public int up_feel;

        public StudentFeel(Hashtable table)
        {
            level = int.Parse(table["level"].ToString());
            name = table["name"].ToString();
            down_feel = int.Parse(table["down_feel"].ToString());
            up_feel = int.Parse(table["up_feel"].ToString());
        }
    }
}
