/*
 * Holds one student group at a given level: a total count plus a count for each StudentSkill,
 * where StudentSkill.None counts the students without a skill. AppendStudent and RemoveStudent
 * change both the total and one skill bucket, while ChangeStudent moves students between buckets
 * and leaves the total alone. Pack and Init round-trip the data through a Hashtable, writing skill
 * keys and counts as strings.
 */
using System.Collections;
using System.Collections.Generic;
using HeadMaster.Conf;

namespace HeadMaster.Data
{
	public class StudentData : BasicInfo
	{
		private int _level;
		private int _count;
		private Dictionary<StudentSkill, int> _skill_dict;

		public StudentData()
		{
			_count = 0;
			_level = 0;
			_skill_dict = new Dictionary<StudentSkill, int>();
		}
		public StudentData(int level)
		{
			_count = 0;
			_level = level;
			_skill_dict = new Dictionary<StudentSkill, int>();
		}

		public int Level { get { return _level; } }
		public int Count { get { return _count; } set { _count = value; } }
		public int CommonCount { get { return GetStudent(StudentSkill.None); } }
		/// <summary>
		/// Counts everyone not under None by subtracting from the total, so it depends on _count
		/// matching the buckets.
		/// </summary>
		public int SkillCount { get { return _count - GetStudent(StudentSkill.None); } }

		public int GetStudent(StudentSkill skill)
		{
			if (!_skill_dict.ContainsKey(skill))
				return 0;
			return _skill_dict[skill];
		}
		
		public bool AppendStudent(StudentSkill skill, int count = 1) {
			if (count <= 0) return false;
			if (!_skill_dict.ContainsKey(skill))
				_skill_dict[skill] = count;
			else
				_skill_dict[skill] += count;
			_count += count;
			return true;
		}
		
		public bool RemoveStudent(StudentSkill skill, int count = 1)
		{
			if (count <= 0) return false;
			if (!_skill_dict.ContainsKey(skill))
				return false;
			// Removal fails without changing anything if the bucket holds fewer than count; a
			// bucket emptied to 0 stays in the dictionary.
			if (_skill_dict[skill] < count)
				return false;
			_count -= count;
			_skill_dict[skill] -= count;
			return true;
		}
		
		public bool ChangeStudent(StudentSkill src_skill, StudentSkill tar_skill, int count = 1)
		{
			if (count <= 0) return false;
			if (src_skill == tar_skill) return false;
			if (!_skill_dict.ContainsKey(src_skill)) return false;
			if (_skill_dict[src_skill] < count) return false;
			_skill_dict[src_skill] -= count;
			if (!_skill_dict.ContainsKey(tar_skill))
				_skill_dict[tar_skill] = count;
			else
				_skill_dict[tar_skill] += count;
			return true;
		}
		
		public override void Init() {}

		public override void Init(Hashtable table)
		{
			// A null table returns before clearing, so the existing counts are kept; otherwise a
			// missing key keeps the current count or level.
			if(table == null) { return; }
			_skill_dict.Clear();
			_count = !table.ContainsKey("count")		? _count : int.Parse(table["count"].ToString());
			_level = !table.ContainsKey("level")		? _level : int.Parse(table["level"].ToString());
			if(table.ContainsKey("skilldict")){
				foreach(DictionaryEntry obj in table["skilldict"] as Hashtable){
					// Keys are parsed back to ints and cast to StudentSkill, matching the string
					// form that Pack writes.
					_skill_dict[(StudentSkill)int.Parse(obj.Key.ToString())] = int.Parse(obj.Value.ToString());
				}
			}
		}
		
		public override Hashtable Pack()
		{
			Hashtable dict = new Hashtable();
			Hashtable sinfo = new Hashtable();
			dict["count"] = _count;
			dict["level"] = _level;
			foreach(var obj in _skill_dict) {
				sinfo[((int)obj.Key).ToString()] = obj.Value.ToString();
			}
			dict["skilldict"] = sinfo;
			return dict;
		}
	}
}
