/*
 * Four flat config row types, each filled by its constructor from one Hashtable row. Every value
 * is parsed from its string form. Only EnrollRandom derives from LevelWeight, so it alone also
 * carries weights and a level list.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //学校招生修改系数(时间槽随机)
    public class EnrollCharge
    {
        public int id;
        public int school_level;
        public int charge;
        public int count;

        /// <summary>
        /// Every column is required. A missing key gives null from the Hashtable, so ToString
        /// throws; non-integer text makes int.Parse throw.
        /// </summary>
        public EnrollCharge(Hashtable table)
        {
            id = int.Parse(table["id"].ToString());
            school_level = int.Parse(table["school_level"].ToString());
            charge = int.Parse(table["charge"].ToString());
            count = int.Parse(table["count"].ToString());
        }
    }

    //学生入学登记的修正因子(时间槽随机)
    public class EnrollRandom : LevelWeight
    {
        public int id;
        public int down_ratio;
        public int up_ratio;

        /// <summary>
        /// The base constructors parse the weight and level columns before id and the two ratio
        /// bounds are read.
        /// </summary>
        public EnrollRandom(Hashtable table)
            : base(table)
        {
            id = int.Parse(table["id"].ToString());
            down_ratio = int.Parse(table["down_ratio"].ToString());
            up_ratio = int.Parse(table["up_ratio"].ToString());
        }
    }

    //学校招生花销0专列,广告费(学生入学登记时增加开销金额)
    public class EnrollSpend
    {
        public int school_level;
        public int spend;
        public int add_ratio;

        public EnrollSpend(Hashtable table)
        {
            school_level = int.Parse(table["school_level"].ToString());
            spend = int.Parse(table["spend"].ToString());
            add_ratio = int.Parse(table["add_ratio"].ToString());
        }
    }

    //学生入学登记(客方影响-信息文字)
    public class EnrollTrans
    {
        public int type;
        public string name;

        public EnrollTrans(Hashtable table)
        {
            // type must be an integer, but name is kept as raw text.
            type = int.Parse(table["type"].ToString());
            name = table["name"].ToString();
        }
    }
}
