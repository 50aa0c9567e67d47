/*
 * Holds the school's active policies as a map from id to remaining days, plus an employ cooldown.
 * Configured entries with show 0 are hidden defaults that are active from Init. SetPolicy removes
 * a hidden entry of the same kind, and DelPolicy puts one back. DayHandle ticks the cooldown and
 * counts down policies with days left, deleting those that reach zero. Init(Hashtable) and Pack
 * load and save both.
 */
using System.Collections;
using System.Collections.Generic;
using HeadMaster.Base;
using HeadMaster.Conf;
using UnityEngine.Events;

namespace HeadMaster.Data {
	public class PolicyInfo : CommonInfo {
		/// <summary>
		/// Policy id to remaining days; a value of 0 is never counted down, so that policy stays
		/// until it is removed.
		/// </summary>
		private Dictionary<int, int> _policy_dict;
		/// <summary>
		/// Days until employing is allowed again; 0 means ready.
		/// </summary>
		private int _employ_state;

		public PolicyInfo(SchoolInfo school)
			: base(school) {
			_employ_state = 0;
			_policy_dict = new Dictionary<int, int>();
		}

		public event RefreshEvent OnDataRefresh;
		public event ChangeEvent OnPolicyStop;

		public bool EmployState { get => _employ_state == 0; }

		public bool HasExist(int id) {
			return _policy_dict.ContainsKey(id);
		}

		/// <summary>
		/// Returns 0 for an absent id, the same value a policy without a countdown holds, so
		/// HasExist is needed to tell the two apart.
		/// </summary>
		public int GetPolicy(int id) {
			if (!_policy_dict.ContainsKey(id)) {
				return 0;
			}
			return _policy_dict[id];
		}

		/// <summary>
		/// Removing a policy puts back the hidden policy of the same kind, so a kind falls back to
		/// its hidden default, and raises OnPolicyStop.
		/// </summary>
		public void DelPolicy(int id) {
			_policy_dict.Remove(id);
			SchoolPolicy school_policy = GetUnShow(id);
			if (school_policy != null) {
				_policy_dict[school_policy.id] = school_policy.day;
			}
			DoChangeEvent(OnPolicyStop, id);
		}

		/// <summary>
		/// Sets or replaces the countdown for id and drops a hidden policy of its kind; the config
		/// lookup in GetUnShow needs id to be configured.
		/// </summary>
		public void SetPolicy(int id, int day) {
			_policy_dict[id] = day;
			SchoolPolicy school_policy = GetUnShow(id);
			if (school_policy != null) {
				_policy_dict.Remove(school_policy.id);
			}
		}

		/// <summary>
		/// Policies with an id below 10000 apply to every grade, while higher ids apply only to
		/// grade id / 10000; for example, 20005 counts for grade 2 only. Effects of all matching
		/// policies add up.
		/// </summary>
		public float GetEffect(int grade, int id) {
			float effect = 0f;
			SchoolPolicy school_policy;
			foreach (KeyValuePair<int, int> pair in _policy_dict) {
				school_policy = ConfManager.Instance.SchoolPolicy2s[pair.Key];
				if (school_policy.id < 10000 || school_policy.id / 10000 == grade) {
					effect += school_policy.GetEffect(id);
				}
			}
			return effect;
		}

		public void EmployHandle() {
			// Cooldown is drawn from EmployCDMin to EmployCDMax; Random excludes its maximum, so
			// the +1 lets EmployCDMax itself be drawn.
			_employ_state = ConfManager.Instance.Random(ConfManager.Instance.SchoolParams["EmployCDMin"], ConfManager.Instance.SchoolParams["EmployCDMax"] + 1);
		}

		protected override void DayHandle() {
			if (_employ_state > 0) {
				_employ_state--;
			}
			bool flag = false;
			// Ids are gathered first because decrementing and DelPolicy would change the
			// dictionary during enumeration, which throws. A policy set to 3 days is deleted on
			// the third call, and flag raises the refresh for any countdown, not only for
			// expiries.
			List<int> id_list = new List<int>();
			foreach (KeyValuePair<int, int> pair in _policy_dict) {
				if (pair.Value > 0) {
					id_list.Add(pair.Key);
					flag = true;
				}
			}
			foreach (int id in id_list) {
				_policy_dict[id]--;
				if (_policy_dict[id] == 0) {
					DelPolicy(id);
				}
			}
			if (flag) {
				DoRefreshEvent(OnDataRefresh);
			}
		}

		/// <summary>
		/// Returns the first configured policy of the same kind that is hidden and is not id
		/// itself, or null; when there are several, iteration order decides which one is returned.
		/// </summary>
		protected SchoolPolicy GetUnShow(int id) {
			SchoolPolicy school_policy = ConfManager.Instance.SchoolPolicy2s[id];
			foreach (SchoolPolicy school_policy_temp in ConfManager.Instance.SchoolPolicy2s.Values) {
				if (school_policy_temp.kind == school_policy.kind && school_policy_temp.id != school_policy.id && school_policy_temp.show == 0) {
					return school_policy_temp;
				}
			}
			return null;
		}

		private void Reset() {
			_employ_state = 0;
			_policy_dict.Clear();
		}

		/// <summary>
		/// A new game starts with only the hidden default policies active, each with its configured
		/// days.
		/// </summary>
		public override void Init() {
			Reset();
			foreach (SchoolPolicy school_policy in ConfManager.Instance.SchoolPolicy2s.Values) {
				if (school_policy.show == 0) {
					_policy_dict[school_policy.id] = school_policy.day;
				}
			}
		}

		public override void Init(Hashtable table) {
			Reset();
			if (table == null) {
				return;
			}
			_employ_state = table.ContainsKey("employ") ? int.Parse(table["employ"].ToString()) : _employ_state;
			// A negative saved cooldown is clamped to 0, meaning ready.
			if (_employ_state < 0) {
				_employ_state = 0;
			}
			if (table.ContainsKey("policy")) {
				HashCodeTool.Decode(table["policy"] as Hashtable, _policy_dict);
			}
		}

		public override Hashtable Pack() {
			Hashtable table = new Hashtable();
			table["employ"] = _employ_state;
			table["policy"] = HashCodeTool.Encode(_policy_dict);
			return table;
		}
	}
}
