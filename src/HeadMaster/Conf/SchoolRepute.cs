/*
 * Holds one repute band row: a level and name, a repute range from down_repute to up_repute, and
 * several integer settings. All of them are required and parsed from text.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    public class SchoolRepute
    {
        public int level;
        public string name;
            public int down_repute;
            public int up_repute;
        public int enroll_add;
        public int prestige;
        public int score;
        //招生经费(学校每月获取的资金系数)
        public int spread_limit;
        //最多筹集资金系数
        public int money_point;
        public SchoolRepute(Hashtable table)
        {
            // name is read before level, but the order does not affect the result, because each
            // column is read independently by its key.
            name = table["name"].ToString();
            level = int.Parse(table["level"].ToString());
                down_repute = int.Parse(table["down_repute"].ToString());
                up_repute = int.Parse(table["up_repute"].ToString());
            enroll_add = int.Parse(table["enroll_add"].ToString());
            prestige = int.Parse(table["prestige"].ToString());
            score = int.Parse(table["score"].ToString());
            spread_limit = int.Parse(table["spread_limit"].ToString());
            money_point = int.Parse(table["money_point"].ToString());
        }
    }
}
