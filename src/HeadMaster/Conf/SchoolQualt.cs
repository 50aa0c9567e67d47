/*
 * Holds one evaluation band with a lower limit, an upper limit and a ratio. All three columns are
 * required integers parsed from their text.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //等级评价(教育部发文执行)
    public class SchoolQualt
    {
        //等级区间
        public int down_limit;
        public int up_limit;
        //跳级比例
        public int wish_ratio;

        public SchoolQualt(Hashtable table)
        {
            down_limit = int.Parse(table["down_limit"].ToString());
            up_limit = int.Parse(table["up_limit"].ToString());
            wish_ratio = int.Parse(table["wish_ratio"].ToString());
        }
    }
}
