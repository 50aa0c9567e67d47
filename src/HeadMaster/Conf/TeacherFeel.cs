/*
 * Holds one teacher rating band: a level, a name, and a feel range from down_feel to up_feel. All
 * are required columns parsed from text.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //教师评级
    public class TeacherFeel
    {
        //评级等级
        public int level;
        //等级名称
        public string name;
        //情绪区间
        public int down_feel;
        public int up_feel;

        public TeacherFeel(Hashtable table)
        {
            level = int.Parse(table["level"].ToString());
            name = table["name"].ToString();
            down_feel = int.Parse(table["down_feel"].ToString());
            up_feel = int.Parse(table["up_feel"].ToString());
        }
    }
}
