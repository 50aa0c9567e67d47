/*
 * Config record for one teacher level, parsed field by field from a Hashtable row, with a
 * per-subject table of TeacherEffect entries that AddEffect fills later. The constructor starts
 * that table empty, so GetEffect returns null for every subject until effects are added.
 */
using System.Collections;
using System.Collections.Generic;

namespace HeadMaster.Conf
{
	public class TeacherLevel
	{
		public int level;//等级
		public string name;//等级名称
		public int effect;//对插班生数量的影响
		public int wage;//薪资
		public int cost;//获得该级教师需要的声望
		public int fire_fee;//开除这个级别的老师相应的费用
		public int down_next;//降级到下一级别的几率
		public int up_next;//是否可以升级到下一级
		public int stu_count;//最多可直接带班级加入该校的学生数（做班主任）
		public int min_age;//最小老师年龄
		public int max_age;//最大老师年龄
		public int retire_age;//退休年龄
		public int fire_feel;//开除对相应级别老师心情的影响
		public int prestige;//产生声望的影响
		public int score;//讲课认真度对学生学习成绩的影响系数
		public Dictionary<int, TeacherEffect> TeacherEffects;

		public TeacherLevel(Hashtable table)
		{
			this.level = int.Parse(table["level"].ToString());
			this.name = table["name"].ToString();
			this.effect = int.Parse(table["effect"].ToString());
			this.wage = int.Parse(table["wage"].ToString());
			this.cost = int.Parse(table["cost"].ToString());
			this.fire_fee = int.Parse(table["fire_fee"].ToString());
			this.down_next = int.Parse(table["down_next"].ToString());
			this.up_next = int.Parse(table["up_next"].ToString());
			this.stu_count = int.Parse(table["stu_count"].ToString());
			this.min_age = int.Parse(table["min_age"].ToString());
			this.max_age = int.Parse(table["max_age"].ToString());
			this.retire_age = int.Parse(table["retire_age"].ToString());
			this.fire_feel = int.Parse(table["fire_feel"].ToString());
			this.prestige = int.Parse(table["prestige"].ToString());
			this.score = int.Parse(table["score"].ToString());
			this.TeacherEffects = new Dictionary<int, TeacherEffect>();
		}

		public void AddEffect(TeacherEffect effect)
		{
			// Entries are keyed by the effect's subject, so a second effect for the same subject
			// replaces the first.
			TeacherEffects[effect.subject] = effect;
		}

		public TeacherEffect GetEffect(int subject)
		{
			// An unknown subject gives null instead of an exception, so callers must check the
			// result.
			if(!TeacherEffects.ContainsKey(subject))
			{
				return null;
			}

			return TeacherEffects[subject];
		}
	}
}
