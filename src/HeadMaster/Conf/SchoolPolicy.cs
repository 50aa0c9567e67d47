/*
 * Holds one school policy row. Effect pairs come from the EffectObject base, and the remaining
 * columns are required except trigger and prompt.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //学校政策设施
    public class SchoolPolicy : EffectObject
    {
        public int kind; //设施类型
        public int id;//设施ID
        public string name;//政策名称
        public string use;//启用描述
        public string unuse;//停用描述
        public int show;//园长桌显示
        public int cost;//建设经费
        public int day;//建设日期
        public string trigger;//触发事件
        public string prompt;//提示接口

        public SchoolPolicy(Hashtable table)
            : base(table)
        {
            kind = int.Parse(table["kind"].ToString());
            id = int.Parse(table["id"].ToString());
            name = table["name"].ToString();
            use = table["use"].ToString();
            unuse = table["unuse"].ToString();
            show = int.Parse(table["show"].ToString());
            cost = int.Parse(table["cost"].ToString());
            day = int.Parse(table["day"].ToString());
            // An absent trigger or prompt is stored as null rather than string.Empty, so code
            // reading these two fields must check for null before using them.
            trigger = table.ContainsKey("trigger") ? table["trigger"].ToString() : null;
            prompt = table.ContainsKey("prompt") ? table["prompt"].ToString() : null;
        }
    }
}
