/*
 * Holds one destination row for a level with an id, a name, a weight and a quality limit. All
 * columns are required, and the four numbers are parsed with int.Parse.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //升学去向随机比例
    public class StudentUniv
    {
        public int level;
        public int id;
        public string name;
        public int weight;
        public int quality_limit;

        public StudentUniv(Hashtable table)
        {
            level = int.Parse(table["level"].ToString());
            id = int.Parse(table["id"].ToString());
            name = table["name"].ToString();
            weight = int.Parse(table["weight"].ToString());
            quality_limit = int.Parse(table["quality_limit"].ToString());
        }
    }
}
