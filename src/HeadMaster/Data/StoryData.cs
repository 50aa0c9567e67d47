/*
 * Records which story ids have been seen, using the dictionary as a set, and saves and restores it
 * under the "story" key of a Hashtable.
 */
using System.Collections;
using System.Collections.Generic;
using HeadMaster.Base;

namespace HeadMaster.Data
{
	public class StoryData : BasicInfo
	{
		private Dictionary<int, int> _story_dict;//剧情
		public StoryData(){ _story_dict = new Dictionary<int, int>(); }

		/// <summary>
		/// The stored value is always 1, so adding the same id twice leaves a single entry.
		/// </summary>
		public void AddStory(int story_id){ _story_dict[story_id] = 1; }
		public bool IsExist(int story_id)
		{
			if(_story_dict.ContainsKey(story_id)) { return true; }
			return false;
		}

		private void Reset()
		{
			_story_dict.Clear();
		}

		public override void Init()
		{
			Reset();
		}
		
		public override void Init(Hashtable table)
		{
			Reset();
			if(table == null) { return; }
			if(table.ContainsKey("story")) { HashCodeTool.Decode(table["story"] as Hashtable, _story_dict); }
		}

		public override Hashtable Pack()
		{
			return new Hashtable() {
				{"story", HashCodeTool.Encode(_story_dict)}
			};
		}
	}
}
