/*
 * Holds one school affairs row. The EffectObject base parses the effect pairs first; the
 * constructor then reads seven required columns, of which only id and keep are integers.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //校务信息
    public class SchoolCorpor : EffectObject
    {
        public int id;
        public string name;
        public string desc;
        //申请引起事件
        public string create;
        public string dismiss;
        public int keep;
        public string prompt;

        public SchoolCorpor(Hashtable table)
            : base(table)
        {
            // GetEffect from the base returns 0 for any effect key this row did not list.
            id = int.Parse(table["id"].ToString());
            name = table["name"].ToString();
            desc = table["desc"].ToString();
            create = table["create"].ToString();
            dismiss = table["dismiss"].ToString();
            keep = int.Parse(table["keep"].ToString());
            prompt = table["prompt"].ToString();
        }
    }
}
