/*
 * Holds one school level row with scalar settings and two maps keyed by student level. Both maps
 * take their keys from the student_level list, paired position by position first with choose_fee
 * and then with charge_radio.
 */
using System.Collections.Generic;
using System.Collections;

namespace HeadMaster.Conf
{
    public class SchoolLevel
    {
        //等级级别
        public int level;
        //等级名称
        public string name;
        //升级名气要求
        public int prestige_limit;
        //固定赞助基数
        public int fixed_sponsor;
        //公共设施上限
        public int public_cost;
        //分数线上调
        public int share_add;
        //成立社团
        public string organ;
        //贷款额度(初始游戏可无息贷款数)
        public int loan_money;
        //贷款声望(贷款需要校誉度)
        public int loan_repute;
        //改校名(声望要求)
        public int name_repute;
        //不同等级学生选择学校系数
        public Dictionary<int, int> choose_fees;
        //不同等级学生入学金额系数
        public Dictionary<int, int> charge_ratios;

        public SchoolLevel(Hashtable table)
        {
            level = int.Parse(table["level"].ToString());
            name = table["name"].ToString();
            prestige_limit = int.Parse(table["prestige_limit"].ToString());
            fixed_sponsor = int.Parse(table["fixed_sponsor"].ToString());
            public_cost = int.Parse(table["public_cost"].ToString());
            share_add = int.Parse(table["share_add"].ToString());
            organ = table["organ"].ToString();
            loan_money = int.Parse(table["loan_money"].ToString());
            loan_repute = int.Parse(table["loan_repute"].ToString());
            name_repute = int.Parse(table["name_repute"].ToString());
            // ids supplies the keys for both loops, so it must be at least as long as each value
            // list. A shorter ids throws; a longer one leaves its extra entries unused.
            ArrayList ids = table["student_level"] as ArrayList;
            ArrayList all = table["choose_fee"] as ArrayList;
            choose_fees = new Dictionary<int, int>();
            charge_ratios = new Dictionary<int, int>();
            for (int i = 0; i < all.Count; i++)
            {
                choose_fees[int.Parse(ids[i].ToString())] = int.Parse(all[i].ToString());
            }
            // all is reused for the second list. With student_level [1, 2] and charge_radio [100,
            // 80], charge_ratios becomes {1: 100, 2: 80}. A repeated student level keeps the later
            // value in both maps.
            all = table["charge_radio"] as ArrayList;
            for (int i = 0; i < all.Count; i++)
            {
                charge_ratios[int.Parse(ids[i].ToString())] = int.Parse(all[i].ToString());
            }
        }
    }
}
