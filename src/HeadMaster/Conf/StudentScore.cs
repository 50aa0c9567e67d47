/*
 * Holds one row with an id and a range from down to up; all three are required integer columns
 * parsed from text.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    public class StudentScore
    {
        public int id;
        public int down;
        public int up;

        public StudentScore(Hashtable table)
        {
            id = int.Parse(table["id"].ToString());
            down = int.Parse(table["down"].ToString());
            up = int.Parse(table["up"].ToString());
        }
    }
}
