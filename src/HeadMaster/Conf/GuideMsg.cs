/*
 * Holds one guide dialogue row: an integer step and its message text, both required columns.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //新手引导对话
    public class GuideMsg
    {
        public int step;
        public string msg;

        public GuideMsg(Hashtable table)
        {
            step = int.Parse(table["step"].ToString());
            msg = table["msg"].ToString();
        }
    }
}
