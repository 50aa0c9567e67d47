/*
 * Holds one daily income row of four required integer columns, each parsed from its string form. A
 * missing or non-numeric column makes the constructor throw.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //学校日常收入
    public class SchoolMoney
    {
        public int level;
        public int type;
        public int value;
        public int kind;

        public SchoolMoney(Hashtable table)
        {
            level = int.Parse(table["level"].ToString());
            type = int.Parse(table["type"].ToString());
            value = int.Parse(table["value"].ToString());
            kind = int.Parse(table["kind"].ToString());
        }
    }
}
