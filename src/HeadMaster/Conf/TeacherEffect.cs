/*
 * Adds a level and a subject to the effect pairs that the EffectObject base parses first from the
 * same row.
 */
using System.Collections;

namespace HeadMaster.Conf
{
    //教师升级效果
    public class TeacherEffect : EffectObject
    {
        public int level;
        public int subject;

        public TeacherEffect(Hashtable table)
            : base(table)
        {
            level = int.Parse(table["level"].ToString());
            subject = int.Parse(table["subject"].ToString());
        }
    }
}
