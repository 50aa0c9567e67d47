using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

//------存档编码工具
// Turns the model's int-keyed collections into the Hashtable/ArrayList that MiniJson writes (JSON
// object keys are strings) and back. Values are read through Convert, so a table fresh from Pack
// (int/float) and one back from JSON (string keys, double values) decode alike.
public static class HashCodeTool
{
    #region 编码
    public static Hashtable Encode(Dictionary<int, int> dict)
    {
        Hashtable table = new Hashtable();
        foreach (KeyValuePair<int, int> kv in dict)
        {
            table[kv.Key.ToString()] = kv.Value;
        }
        return table;
    }

    public static Hashtable Encode(Dictionary<int, float> dict)
    {
        Hashtable table = new Hashtable();
        foreach (KeyValuePair<int, float> kv in dict)
        {
            table[kv.Key.ToString()] = kv.Value;
        }
        return table;
    }

    public static ArrayList Encode(List<int> list)
    {
        return new ArrayList(list);
    }
    #endregion

    #region 解码
    //------解码到新字典
    public static Dictionary<int, int> Decode(Hashtable table)
    {
        Dictionary<int, int> dict = new Dictionary<int, int>();
        Decode(table, dict);
        return dict;
    }

    //------解码到给定字典（已有的键被覆盖）
    public static void Decode(Hashtable table, Dictionary<int, int> dict)
    {
        if (null == table)
        {
            return;
        }
        foreach (DictionaryEntry entry in table)
        {
            dict[ToInt(entry.Key)] = ToInt(entry.Value);
        }
    }

    public static void Decode(Hashtable table, Dictionary<int, float> dict)
    {
        if (null == table)
        {
            return;
        }
        foreach (DictionaryEntry entry in table)
        {
            dict[ToInt(entry.Key)] = Convert.ToSingle(entry.Value, CultureInfo.InvariantCulture);
        }
    }

    //------解码到给定列表（追加）
    public static void Decode(ArrayList array, List<int> list)
    {
        if (null == array)
        {
            return;
        }
        foreach (object value in array)
        {
            list.Add(ToInt(value));
        }
    }

    private static int ToInt(object value)
    {
        return Convert.ToInt32(value, CultureInfo.InvariantCulture);
    }
    #endregion
}
