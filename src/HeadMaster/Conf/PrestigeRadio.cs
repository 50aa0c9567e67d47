/*
 * Holds one prestige ratio row with a kind, a name and three integer limits. Every column is
 * required, and the integers are parsed from their string form.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //学校声望比例
    public class PrestigeRadio
    {
        public int kind;
        public string name;
        public int radio;
        public int max;
        public int year_limit;

        public PrestigeRadio(Hashtable table)
        {
            kind = int.Parse(table["kind"].ToString());
            name = table["name"].ToString();
            radio = int.Parse(table["radio"].ToString());
            max = int.Parse(table["max"].ToString());
            year_limit = int.Parse(table["year_limit"].ToString());
        }
    }
}
