/*
 * Holds one school activity definition parsed from a Hashtable row: scheduling numbers for asking
 * and holding, money and effect selectors, and display texts. The integer columns are required and
 * parsed with int.Parse. Every text column from ask_desc onward is optional and becomes an empty
 * string when absent.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    public class SchoolActive
    {
        public int id;
        public int type;
        public string name;
        public int level_limit;
        public int start_year;
        public int times_year;
        //申请日期
        public int ask_month;
        public int ask_day;
        //举办日期
        public int hold_month;
        public int hold_day;
        //维持时间
        public int keep_days;
        public int year_flag;
        //是否需要经费
        public int money_type;
        //影响类型
        public int effect_type;
        //举办影响
        public int hold_effect;
        //不举办影响
        public int nhold_effect;
        //描述文本
        public string ask_desc;
        public string hold_desc;
        public string nhold_desc;
        public string ask_left;
        public string ask_middle;
        public string ask_right;
        public string hold_middle;
        public string nhold_middle;
        public string hold_sound;
        public string nhold_sound;

        /// <summary>
        /// The first missing or non-numeric integer column makes construction throw, so a partly
        /// filled object is never returned.
        /// </summary>
        public SchoolActive(Hashtable table)
        {
            id = int.Parse(table["id"].ToString());
            type = int.Parse(table["type"].ToString());
            // name is required, even though the later text columns are optional.
            name = table["name"].ToString();
            level_limit = int.Parse(table["level_limit"].ToString());
            start_year = int.Parse(table["start_year"].ToString());
            times_year = int.Parse(table["times_year"].ToString());
            // The ask and hold dates are each kept as separate month and day integers. Nothing
            // here checks their range, so a value like month 13 passes through.
            ask_month = int.Parse(table["ask_month"].ToString());
            ask_day = int.Parse(table["ask_day"].ToString());
            hold_month = int.Parse(table["hold_month"].ToString());
            hold_day = int.Parse(table["hold_day"].ToString());
            keep_days = int.Parse(table["keep_days"].ToString());
            year_flag = int.Parse(table["year_flag"].ToString());
            money_type = int.Parse(table["money_type"].ToString());
            effect_type = int.Parse(table["effect_type"].ToString());
            hold_effect = int.Parse(table["hold_effect"].ToString());
            nhold_effect = int.Parse(table["nhold_effect"].ToString());
            // Each ternary checks for the key before reading it, because calling ToString on the
            // null that Hashtable returns for an absent key would throw. The same pattern repeats
            // for every text column below.
            ask_desc = !table.ContainsKey("ask_desc") ? string.Empty : table["ask_desc"].ToString();
            hold_desc = !table.ContainsKey("hold_desc") ? string.Empty : table["hold_desc"].ToString();
            nhold_desc = !table.ContainsKey("nhold_desc") ? string.Empty : table["nhold_desc"].ToString();
            ask_left = !table.ContainsKey("ask_left") ? string.Empty : table["ask_left"].ToString();
            ask_middle = !table.ContainsKey("ask_middle") ? string.Empty : table["ask_middle"].ToString();
            ask_right = !table.ContainsKey("ask_right") ? string.Empty : table["ask_right"].ToString();
            hold_middle = !table.ContainsKey("hold_middle") ? string.Empty : table["hold_middle"].ToString();
            nhold_middle = !table.ContainsKey("nhold_middle") ? string.Empty : table["nhold_middle"].ToString();
            hold_sound = !table.ContainsKey("hold_sound") ? string.Empty : table["hold_sound"].ToString();
            nhold_sound = !table.ContainsKey("nhold_sound") ? string.Empty : table["nhold_sound"].ToString();
        }
    }
}
