/*
 * Config record for a teaching subject, built from a parsed Hashtable row that is also handed to
 * the EffectObject base. The seven subject fields are read unconditionally, so a missing key fails
 * on ToString and a non-numeric value makes int.Parse throw.
 */
using System.Collections;

namespace HeadMaster.Conf
{
	public class TeachSubject : EffectObject
	{
		public int id;//学科序号
		public string name;//学科名称
		public int stu_ratio;//学科比例
		public int weight;//基本权重
		public int must;//是否必修
		public int less_count;//每个年级最少课程
		public int study_max;//课程书上限

		public TeachSubject(Hashtable table)
			: base(table)
		{
			this.id = int.Parse(table["id"].ToString());
			this.name = table["name"].ToString();
			this.stu_ratio = int.Parse(table["stu_ratio"].ToString());
			this.weight = int.Parse(table["weight"].ToString());
			this.must = int.Parse(table["must"].ToString());
			this.less_count = int.Parse(table["less_count"].ToString());
			this.study_max = int.Parse(table["study_max"].ToString());
		}
	}
}
