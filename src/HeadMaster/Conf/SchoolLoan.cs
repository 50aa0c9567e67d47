/*
 * Holds one loan rate row: an integer year and a float rate parsed from the row's text.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //学校贷款利率(月)
    public class SchoolLoan
    {
        public int year;
        public float rate;

        public SchoolLoan(Hashtable table)
        {
            year = int.Parse(table["year"].ToString());
            rate = float.Parse(table["rate"].ToString());
        }
    }
}
