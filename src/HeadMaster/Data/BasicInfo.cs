/*
 * Contract for data sections: Init builds fresh data, Init(Hashtable) restores it from a saved
 * table, and Pack produces that table.
 */
using System.Collections;

namespace HeadMaster.Data
{
    /// <summary>
    /// 基础信息类
    /// </summary>
    public abstract class BasicInfo
    {
        public abstract void Init();
        public abstract void Init(Hashtable table);
        public abstract Hashtable Pack();
    }
}
