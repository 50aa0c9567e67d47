/*
 * Describes hardware config in three row types: initial stock counts, a kind record, and per-level
 * records that also carry effect pairs through EffectObject. A kind row starts with empty level
 * collections that only AddLevel fills; GetLevel then finds a level by its number.
 */
using System.Collections.Generic;
using System.Collections;

namespace HeadMaster.Conf
{

    //学校硬件初始化
    public class HardwareInit
    {
        public int kind;
        public int level;
        public int count;

        public HardwareInit(Hashtable table)
        {
            kind = int.Parse(table["kind"].ToString());
            level = int.Parse(table["level"].ToString());
            count = int.Parse(table["count"].ToString());
        }
    }

    //学校硬件种类基础信息
    public class HardwareKind
    {
        public int kind;
        public string name;

        public int area;
        public int capacity;
        public int must;

        public string effect_name;
        public int effect_key;

        /// <summary>
        /// Level numbers in the order AddLevel received them. Unlike HardwareLevels, this list
        /// keeps duplicates.
        /// </summary>
        public List<int> Levels;
        /// <summary>
        /// Maps a level number to its row; if a level is added again, the last row added wins.
        /// </summary>
        public Dictionary<int, HardwareLevel> HardwareLevels;

        public HardwareKind(Hashtable table)
        {
            Levels = new List<int>();
            kind = int.Parse(table["kind"].ToString());
            name = table["name"].ToString();
            area = int.Parse(table["area"].ToString());
            capacity = int.Parse(table["capacity"].ToString());
            must = int.Parse(table["must"].ToString());
            effect_name = table["effect_name"].ToString();
            effect_key = int.Parse(table["effect_key"].ToString());

            HardwareLevels = new Dictionary<int, HardwareLevel>();
        }

        /// <summary>
        /// Adding level 2 twice leaves Levels as [2, 2] while HardwareLevels[2] holds the second
        /// row, so the two collections can differ in size.
        /// </summary>
        public void AddLevel(HardwareLevel level)
        {
            Levels.Add(level.level);
            HardwareLevels[level.level] = level;
        }

        /// <summary>
        /// Returns null rather than throwing for an unknown level, so callers must check the
        /// result.
        /// </summary>
        public HardwareLevel GetLevel(int level)
        {
            if (!HardwareLevels.ContainsKey(level))
                return null;
            return HardwareLevels[level];
        }
    }

    //学校硬件等级的额外信息
    public class HardwareLevel : EffectObject
    {
        public int kind;
        public int level;
        public string name;
        public int build_cost;
        public int keep_cost;
        public int upgrade_cost;
        public int renew_cost;
        public int destroy_add;
        public int loan_value;
        public int build_day;
        public int upgrade_day;
        public int renew_day;
        public int keep_year;
        public int prestige;
        public int score;

        /// <summary>
        /// The base constructor parses the effect_key/effect_num pairs first. All the remaining
        /// columns are required, and every one except name is an integer.
        /// </summary>
        public HardwareLevel(Hashtable table)
            : base(table)
        {
            kind = int.Parse(table["kind"].ToString());
            level = int.Parse(table["level"].ToString());
            name = table["name"].ToString();
            build_cost = int.Parse(table["build_cost"].ToString());
            keep_cost = int.Parse(table["keep_cost"].ToString());
            upgrade_cost = int.Parse(table["upgrade_cost"].ToString());
            renew_cost = int.Parse(table["renew_cost"].ToString());
            destroy_add = int.Parse(table["destroy_add"].ToString());
            loan_value = int.Parse(table["loan_value"].ToString());
            build_day = int.Parse(table["build_day"].ToString());
            upgrade_day = int.Parse(table["upgrade_day"].ToString());
            renew_day = int.Parse(table["renew_day"].ToString());
            keep_year = int.Parse(table["keep_year"].ToString());
            prestige = int.Parse(table["prestige"].ToString());
            score = int.Parse(table["score"].ToString());
        }
    }
}
