/*
 * Keeps the set of established corpors for a school as dictionary keys; AddCorpor stores 0 as the
 * value, and HasExist and GetEffect read only the keys. GetEffect sums one effect id over the
 * SchoolCorpor config of each established corpor, and CorporControl reads that sum for its totals.
 * Init(Hashtable) and Pack save and restore the dictionary under the corpor key.
 */
using System.Collections;
using System.Collections.Generic;
using HeadMaster.Base;
using HeadMaster.Conf;

namespace HeadMaster.Data
{
    public class CorporInfo:CommonInfo
    {
        private Dictionary<int, int> _corpor_dict;

        public CorporInfo(SchoolInfo school)
            : base(school)
        {
            this._corpor_dict = new Dictionary<int, int>();
        }

        #region 公共方法
		/// <summary>
		/// 是否有该建议
		/// </summary>
        public bool HasExist(int id)
        {
            return this._corpor_dict.ContainsKey(id);
        }

        /// <summary>
        /// 删除建议
        /// </summary>
        public void DelCorpor(int id)
        {
            // Removing an absent id does nothing.
            this._corpor_dict.Remove(id);
        }

        /// <summary>
        /// 增加建议
        /// </summary>
        public void AddCorpor(int id)
        {
            // Adding an id twice keeps a single entry, so its effects are never counted twice.
            this._corpor_dict[id] = 0;
        }

        /// <summary>
        /// 获取校董会的影响
        /// </summary>
        public float GetEffect(int id)
        {
            // Example: two corpors with effects 1.5 and -0.5 for this id give 1.0; with no corpor
            // established, the result is 0.
            float ret = 0f;
            SchoolCorpor conf;
            foreach(KeyValuePair<int,int> data in this._corpor_dict)
            {
                // Each stored id, including any restored from a save, must exist in SchoolCorpors.
                conf = ConfManager.Instance.SchoolCorpors[data.Key];
                ret += conf.GetEffect(id);
            }

            return ret;
        }
        #endregion

        #region 初始化
		/// <summary>
		/// 重置数据
		/// </summary>
        private void Reset()
        {
            this._corpor_dict.Clear();
        }

        /// <summary>
        /// 创建初始化数据
        /// </summary>
        public override void Init()
        {
            this.Reset();
        }

        /// <summary>
        /// 根据哈希表初始化
        /// </summary>
        public override void Init(Hashtable table)
        {
            this.Reset();
            if (null == table)
            {
                return;
            }

            if (table.ContainsKey("corpor"))
            {
                HashCodeTool.Decode(table["corpor"] as Hashtable, this._corpor_dict);
            }
        }
        #endregion

        #region 对象装箱拆箱
        /// <summary>
        /// 装箱
        /// </summary>
        public override Hashtable Pack()
        {
            return new Hashtable(){
                {"corpor",HashCodeTool.Encode(this._corpor_dict)}
            };
        }
        #endregion
    }
}
