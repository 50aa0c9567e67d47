/*
 * Keeps game save slots in two places. A small JSON summary for each slot (SaveItem with ident,
 * in-game date and school name) goes to PlayerPrefs under "Save"+ident or AutoSaveKey. The game
 * payload goes to an encrypted, Base64 text file under PlatformTool.DataPath. DataManager caches
 * the summaries it reads or writes: numbered slots in _save_dict and the autosave in _auto_item.
 * Callers must choose a slot with SetIdent first, because Save, SaveAuto and Load back off while
 * the ident is negative; LoadAuto instead restores the ident from the autosave file.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

/// <summary>
/// 存档条目
/// </summary>
public class SaveItem
{
    private int _ident;
    private int _year;
    private int _month;
    private int _day;
    private string _name;

    public SaveItem(int ident, int year, int month, int day, string name)
    {
        _ident = ident;
        _year = year;
        _month = month;
        _day = day;
        _name = name;
    }

    public int Ident
    {
        get
        {
            return _ident;
        }
        set
        {
            _ident = value;
        }
    }

    public int Year
    {
        get
        {
            return _year;
        }
        set
        {
            _year = value;
        }
    }

    public int Month
    {
        get
        {
            return _month;
        }
        set
        {
            _month = value;
        }
    }

    public int Day
    {
        get
        {
            return _day;
        }
        set
        {
            _day = value;
        }
    }

    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
        }
    }

    /// <summary>
    /// Serializes the summary as a JSON object with the keys ident, year, month, day and name; Save
    /// and SaveAuto store this string in PlayerPrefs, and Parse reads it back.
    /// </summary>
    public override string ToString()
    {
        return MiniJson.jsonEncode(new Hashtable()
        {
            { "ident", _ident },
            { "year", _year },
            { "month", _month },
            { "day", _day },
            { "name", _name },
        });
    }

    /// <summary>
    /// Returns null when the JSON does not decode to an object. A missing key or a non-numeric
    /// field makes ToString or int.Parse throw, and Get and GetAuto catch and log that exception.
    /// </summary>
    public static SaveItem Parse(string json)
    {
        Hashtable table = MiniJson.jsonDecode(json) as Hashtable;
        if (table == null)
        {
            return null;
        }
        int ident = int.Parse(table["ident"].ToString());
        int year = int.Parse(table["year"].ToString());
        int month = int.Parse(table["month"].ToString());
        int day = int.Parse(table["day"].ToString());
        string name = table["name"].ToString();
        return new SaveItem(ident, year, month, day, name);
    }
}

public class DataManager
{
    // 保留存储格式
    public static string AutoSaveKey = "AutoSave";
    // 存档加密密钥（读写共用）
    private const string CryptKey = "xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx";
    // 当前情景 ident
    private int _save_ident;
    // 数据存储位置
    private string _data_path;  
    // 自动存档
    private SaveItem _auto_item;
    // 存档字典 - id : SaveItem
    private Dictionary<int, SaveItem> _save_dict;

    /// <summary>
    /// 构造函数
    /// </summary>
    public DataManager()
    {
        // -1 means no slot has been chosen; Save, SaveAuto and Load all test for a negative ident.
        _save_ident = -1;
        _auto_item = null;
        _data_path = PlatformTool.DataPath;
        _save_dict = new Dictionary<int, SaveItem>();
    }
    /// <summary>
    /// 获取当前存档ident
    /// </summary>
    public int GetIdent()
    {
        return _save_ident;
    }

    /// <summary>
    /// 设置当前存档ident
    /// </summary>
    public void SetIdent(int ident)
    {
        _save_ident = ident;
    }

    /// <summary>
    /// 删除指定的存档
    /// </summary>
    public void Del(int ident)
    {
        // Clears both the cached summary and its PlayerPrefs entry, so a later Get finds neither
        // and returns null.
        _save_dict.Remove(ident);
        PlayerPrefs.DeleteKey("Save" + ident);
    }

    /// <summary>
    /// 返回指定的存档
    /// </summary>
    public SaveItem Get(int ident)
    {
        // Checks the cache first, so a slot read once from PlayerPrefs is not parsed again.
        if (_save_dict.ContainsKey(ident))
        {
            return _save_dict[ident];
        }
        string key = "Save" + ident;
        if (!PlayerPrefs.HasKey(key))
        {
            return null;
        }
        SaveItem item = null;
        try
        {
            string json = PlayerPrefs.GetString(key);
            item = SaveItem.Parse(json);
            // An entry that parses to null is not cached, so it is read again on the next call.
            if (item != null)
            {
                _save_dict[ident] = item;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
        return item;
    }

    /// <summary>
    /// 获取自动存档
    /// </summary>
    public SaveItem GetAuto()
    {
        // If parsing throws, _auto_item stays null, so the next call tries PlayerPrefs again.
        if (_auto_item != null)
        {
            return _auto_item;
        }
        if (!PlayerPrefs.HasKey(AutoSaveKey))
        {
            return null;
        }
        try
        {
            string json = PlayerPrefs.GetString(AutoSaveKey);
            _auto_item = SaveItem.Parse(json);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
        return _auto_item;
    }

    /// <summary>
    /// 读取存档
    /// </summary>
    public string Load()
    {
        if (_save_ident < 0)
        {
            return null;
        }
        // Parts are joined with no separator, so DataPath must already end with one; ident 3 gives
        // DataPath + "Save3.txt". File.OpenText throws if that file does not exist.
        string path = _data_path + "Save" + _save_ident + ".txt";
        StreamReader reader = File.OpenText(path);
        String data = reader.ReadToEnd();
        reader.Close();
        data = RijndaelDecrypt(data, CryptKey);
        return data;
    }

    /// <summary>
    /// 读取自动存档
    /// </summary>
    public string LoadAuto()
    {
        string path = _data_path + AutoSaveKey + ".txt";
        StreamReader reader = File.OpenText(path);
        String data = reader.ReadToEnd();
        // SaveAuto writes the file as "ident payload". Base64 contains no spaces, so splitting on
        // spaces yields the ident and the encrypted text; "3 AbC=" gives ident 3.
        string[] parts = data.Split(new char[]{' '});
        // Loading the autosave switches the current slot to the one it was made from, so a
        // following Save writes into that slot.
        _save_ident = int.Parse(parts[0]);
        data = parts[1];
        reader.Close();
        data = RijndaelDecrypt(data, CryptKey);
        return data;
    }

    /// <summary>
    /// 存储游戏
    /// </summary>
    public void Save(string data)
    {
        if (_save_ident < 0)
        {
            return;
        }
        // A slot saved for the first time gets a blank summary, which the next lines fill in.
        if (!_save_dict.ContainsKey(_save_ident))
        {
            _save_dict[_save_ident] = new SaveItem(_save_ident, 0, 0, 0, string.Empty);
        }
        SaveItem item = _save_dict[_save_ident];
        // The date and school name come from StageManager at save time, so StageManager.Instance
        // must be set up before any save.
        item.Year = StageManager.Instance.TimeManager.CurrentYear;
        item.Month = StageManager.Instance.TimeManager.CurrentMonth;
        item.Day = StageManager.Instance.TimeManager.CurrentDay;
        item.Name = StageManager.Instance.SchoolInfo.Name;

        // The summary is written before the payload file, so if the file write throws, PlayerPrefs
        // already shows the new date.
        PlayerPrefs.SetString("Save" + _save_ident, item.ToString());
        data = RijndaelEncrypt(data, CryptKey);
        string path = _data_path + "Save" + _save_ident + ".txt";
        StreamWriter writer = File.CreateText(path);
        writer.Write(data);
        writer.Flush();
        writer.Close();
    }

    /// <summary>
    /// 保存自动存档
    /// </summary>
    public void SaveAuto(string data)
    {
        if (_save_ident < 0)
        {
            return;
        }
        // The autosave summary keeps the ident it was created with; the slot it belongs to is
        // recorded in the file instead.
        if (_auto_item == null)
        {
            _auto_item = new SaveItem(_save_ident, 0, 0, 0, string.Empty);
        }
        _auto_item.Year = StageManager.Instance.TimeManager.CurrentYear;
        _auto_item.Month = StageManager.Instance.TimeManager.CurrentMonth;
        _auto_item.Day = StageManager.Instance.TimeManager.CurrentDay;
        _auto_item.Name = StageManager.Instance.SchoolInfo.Name;

        PlayerPrefs.SetString(AutoSaveKey, _auto_item.ToString());
        data = RijndaelEncrypt(data, CryptKey);
        string path = _data_path + AutoSaveKey + ".txt";
        StreamWriter writer = File.CreateText(path);
        // Writes the ident and the Base64 payload separated by one space, the format that LoadAuto
        // splits.
        writer.Write(string.Format("{0} {1}", _save_ident, data));
        writer.Flush();
        writer.Close();
    }

    private void SimpleLoad()
    {   
    }

    private void SimpleSave()
    {
    }

    /// <summary>
    /// AES加密（此处使用的是AES里的Rijndael加密法）
    /// </summary>
    private string RijndaelEncrypt(string data, string key)
    {
        // The key's UTF-8 bytes become the AES key, so their length must be 16, 24 or 32 bytes or
        // assigning Key throws; RijndaelDecrypt must use the same key and settings.
        byte[] keyArray = Encoding.UTF8.GetBytes(key);
        byte[] toEncryptArray = Encoding.UTF8.GetBytes(data);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        // ECB with PKCS7 uses no IV, so the output is only padded ciphertext; 20 bytes of
        // plaintext pad to 32 bytes, which is 44 Base64 characters.
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    /// <summary>
    /// AES解密（此处使用的是AES里的Rijndael加密法）
    /// </summary>
    private string RijndaelDecrypt(string data, string key)
    {
        byte[] keyArray = Encoding.UTF8.GetBytes(key);
        // Throws FormatException for text that is not Base64 and CryptographicException for a
        // wrong key or bad padding; Load and LoadAuto catch neither.
        byte[] toDecryptArray = Convert.FromBase64String(data);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateDecryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
        return Encoding.UTF8.GetString(resultArray);
    }
}
