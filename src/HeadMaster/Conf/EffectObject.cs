/*
 * Turns up to seven numbered key and value columns of a row into a float map; looking up a key it
 * lacks gives zero.
 */
using System.Collections.Generic;
using System.Collections;

namespace HeadMaster.Conf
{
    public class EffectObject
    {
        public Dictionary<int, float> effects;

        public EffectObject(Hashtable table)
        {
            //效果Key、效果Value
            effects = new Dictionary<int, float>();
            // Reading stops at the first absent effect_keyN, so a row with effect_key1 and
            // effect_key3 yields only key1. A key of 0 is skipped, and a repeated key keeps the
            // later value.
            for (int i = 1; i <= 7; i++)
            {
                string key = "effect_key" + i;
                if (!table.ContainsKey(key))
                    break;
                int k = int.Parse(table[key].ToString());
                if (k == 0)
                    continue;
                effects[k] = float.Parse(table["effect_num" + i].ToString());
            }
        }

        public float GetEffect(int key)
        {
            if (effects.ContainsKey(key))
                return effects[key];
            return 0f;
        }
    }
}
