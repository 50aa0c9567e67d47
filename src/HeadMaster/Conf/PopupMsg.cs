/*
 * Three dialog text row types built from Hashtable rows. PopupMsg and PromptInfo require key,
 * title and content but treat the button labels as optional, and PopupMsg also treats sound and
 * middle2 as optional; an absent column is stored as an empty string. PromptMsg requires all of
 * its columns.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //弹框信息
    public class PopupMsg
    {
        public string key;
        public string title;
        public string content;
        public string left;
        public string middle;
        public string right;
        public string sound;
        public string middle2;

        /// <summary>
        /// key, title and content must be present, because a missing Hashtable key yields null and
        /// calling ToString on it throws.
        /// </summary>
        public PopupMsg(Hashtable table)
        {
            key = table["key"].ToString();
            title = table["title"].ToString();
            content = table["content"].ToString();
            // An absent optional column becomes string.Empty rather than null, so callers can use
            // the text without a null check. A present column is converted with ToString whatever
            // its stored type.
            if (table.ContainsKey("left"))
            {
                left = table["left"].ToString();
            }
            else
            {
                left = string.Empty;
            }
            if (table.ContainsKey("middle"))
            {
                middle = table["middle"].ToString();
            }
            else
            {
                middle = string.Empty;
            }
            if (table.ContainsKey("right"))
            {
                right = table["right"].ToString();
            }
            else
            {
                right = string.Empty;
            }
            if (table.ContainsKey("sound"))
            {
                sound = table["sound"].ToString();
            }
            else
            {
                sound = string.Empty;
            }
            if (table.ContainsKey("middle2"))
            {
                middle2 = table["middle2"].ToString();
            }
            else
            {
                middle2 = string.Empty;
            }
        }
    }

    //复杂的弹框
    public class PromptInfo
    {
        public string key;
        public string title;
        public string content;
        public string left;
        public string middle;
        public string right;
        /// <summary>
        /// Follows the same rules as PopupMsg for the columns they share, without the sound and
        /// middle2 fields.
        /// </summary>
        public PromptInfo(Hashtable table)
        {
            key = table["key"].ToString();
            title = table["title"].ToString();
            content = table["content"].ToString();
            if (table.ContainsKey("left"))
            {
                left = table["left"].ToString();
            }
            else
            {
                left = string.Empty;
            }
            if (table.ContainsKey("middle"))
            {
                middle = table["middle"].ToString();
            }
            else
            {
                middle = string.Empty;
            }
            if (table.ContainsKey("right"))
            {
                right = table["right"].ToString();
            }
            else
            {
                right = string.Empty;
            }
        }
    }

    //DeskPromptMsg
    public class PromptMsg
    {
        public string info;
        public int important;
        public int show;

        /// <summary>
        /// Every column here is required, and important and show must parse as integers.
        /// </summary>
        public PromptMsg(Hashtable table)
        {
            info = table["info"].ToString();
            important = int.Parse(table["important"].ToString());
            show = int.Parse(table["show"].ToString());
        }
    }
}
