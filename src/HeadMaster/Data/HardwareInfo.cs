/*
 * Keeps the school's buildings, grouped first by kind and then by a per-building ident, and
 * derives totals from them: counts, used area, upkeep, score, capped prestige, per-population
 * effects and capacities, all read against ConfManager's per-kind and per-level tables.
 * BuildHardware, UpgradeHardware and RenewHardware put a building into a timed state. The
 * overridden DayHandle ticks those days through RefreshDay, raising OnDataRefresh and
 * recalculating school prestige when anything changed. MonthHandle raises prompts for short
 * capacity and for aging buildings. Init builds the starting set from configuration, while
 * Init(Hashtable) and Pack load and save the collection together with the ident counter.
 */
using System.Collections;
using System.Collections.Generic;
using HeadMaster.Conf;
using UnityEngine.Events;

namespace HeadMaster.Data {
	public class HardwareInfo : CommonInfo {
		/// <summary>
		/// Last ident handed out; it is pre-incremented for each new building, so idents start at 1
		/// and never repeat across kinds, and it is saved so a loaded game keeps counting past the
		/// saved idents.
		/// </summary>
		private int _build_ident;
		/// <summary>
		/// Kind to (ident to building); an inner dictionary is created on first use and is not
		/// removed when emptied, so a kind key can map to an empty dictionary.
		/// </summary>
		private Dictionary<int, Dictionary<int, HardwareData>> _hardware_dict;

		public HardwareInfo(SchoolInfo school)
			: base(school) {
			_build_ident = 0;
			_hardware_dict = new Dictionary<int, Dictionary<int, HardwareData>>();
		}

		public event RefreshEvent OnDataRefresh;
		public event PromptEvent OnHardwarePrompt;

		public Dictionary<int, Dictionary<int, HardwareData>> HardwareDict { get => _hardware_dict; }

		/// <summary>
		/// Counts finished buildings of every kind; buildings under construction (State Build) are
		/// left out, while upgrading, aging or renewing ones still count.
		/// </summary>
		public int GetTotalCount() {
			int count = 0;
			foreach (Dictionary<int, HardwareData> hardware_dict in _hardware_dict.Values) {
				foreach (HardwareData hardware in hardware_dict.Values) {
					if (hardware.State != HardwareState.Build) {
						count++;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Area is summed per kind as area times building count including buildings under
		/// construction, so a planned building already takes its space; a kind with no buildings
		/// adds 0.
		/// </summary>
		public int GetUseArea() {
			int area = 0;
			foreach (HardwareKind kind_conf in ConfManager.Instance.HardwareKinds.Values) {
				area += kind_conf.area * GetHardwareCount(kind_conf.kind, with_build: true);
			}
			return area;
		}

		/// <summary>
		/// Sums the keep_cost of each finished building's current level; a building under
		/// construction costs nothing until it is done.
		/// </summary>
		public int GetKeepFee() {
			int fee = 0;
			foreach (Dictionary<int, HardwareData> hardware_dict in _hardware_dict.Values) {
				foreach (HardwareData hardware in hardware_dict.Values) {
					if (hardware.State != HardwareState.Build) {
						fee += ConfManager.Instance.HardwareKinds[hardware.Kind].HardwareLevels[hardware.Level].keep_cost;
					}
				}
			}
			return fee;
		}

		/// <summary>
		/// Walks the configured levels of each kind and multiplies the finished buildings at that
		/// level by its score, so a building whose level is not in the table adds nothing.
		/// </summary>
		public int CalcScore() {
			int result = 0;
			foreach (HardwareKind kind_conf in ConfManager.Instance.HardwareKinds.Values) {
				foreach (KeyValuePair<int, HardwareLevel> level_pair in kind_conf.HardwareLevels) {
					result += GetHardwareCount(kind_conf.kind, level_pair.Key) * level_pair.Value.score;
				}
			}
			return result;
		}

		/// <summary>
		/// Same walk as CalcScore using each level's prestige, then capped at the Hardware entry's
		/// max; for example, a sum of 130 with max 100 returns 100.
		/// </summary>
		public int CalcPrestige() {
			int result = 0;
			PrestigeRadio radio_conf = ConfManager.Instance.PrestigeRadio2s[(int)PrestigeType.Hardware];
			foreach (HardwareKind kind_conf in ConfManager.Instance.HardwareKinds.Values) {
				foreach (KeyValuePair<int, HardwareLevel> level_pair in kind_conf.HardwareLevels) {
					result += GetHardwareCount(kind_conf.kind, level_pair.Key) * level_pair.Value.prestige;
				}
			}
			if (result > radio_conf.max) {
				result = radio_conf.max;
			}
			return result;
		}

		/// <summary>
		/// The served population is the teacher count for TeachGrow0R and TotalCount1 students
		/// otherwise; each kind fills it from its highest level down, each finished building
		/// serving capacity people. Example: capacity 30 and 100 students; two level-3 buildings
		/// serve 60 and add effect3*60/100, leaving 40; one level-2 building serves 30 and adds
		/// effect2*30/100, leaving 10; level 1 covers those 10, adds effect1*10/100 and stops.
		/// People left unserved add nothing.
		/// </summary>
		public float GetEffect(int id) {
			float effect = 0f;
			HardwareLevel hardware_level;
			int count = 0;
			int sum = 0;
			int student_count = 0;
			if (id == (int)EffectType.TeachGrow0R) {
				student_count = _school_info.TeacherInfo.TotalCount;
			} else {
				student_count = _school_info.StudentInfo.TotalCount1;
			}
			foreach (HardwareKind kind_conf in ConfManager.Instance.HardwareKinds.Values) {//每种建筑
				// Kinds are independent, so each kind starts again with the whole population.
				count = student_count;
				for (int i = kind_conf.Levels.Count - 1; i >= 0; i--) {//每种建筑的所有等级
					hardware_level = kind_conf.HardwareLevels[kind_conf.Levels[i]];
					// Levels with no finished building give no effect.
					if (GetHardwareCount(hardware_level.kind, hardware_level.level) == 0) {
						continue;
					}
					// A kind with no capacity, or nobody to serve, yields the full effect of the
					// highest level that has a building; with count 0 the division below is never
					// reached, so student_count of 0 never divides.
					if (kind_conf.capacity <= 0 || count == 0) {
						effect += hardware_level.GetEffect(id);
						break;
					}
					sum = kind_conf.capacity * GetHardwareCount(hardware_level.kind, hardware_level.level);
					if (sum >= count) {
						effect += hardware_level.GetEffect(id) * count / student_count;
						break;
					} else {
						effect += hardware_level.GetEffect(id) * sum / student_count;
						count -= sum;
					}
				}
			}
			return effect;
		}

		/// <summary>
		/// True as soon as any building of any kind is in the Aging state.
		/// </summary>
		public bool HaveAging() {
			foreach (Dictionary<int, HardwareData> hardware_dict in _hardware_dict.Values) {
				foreach (HardwareData hardware in hardware_dict.Values) {
					if (hardware.State == HardwareState.Aging) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Smallest total capacity among required kinds (must not 0, capacity not negative) other
		/// than the teacher kind, counting buildings under construction. For example, kinds at
		/// 40x3=120 and 50x2=100 give 100, and a required kind with no buildings gives 0. Returns
		/// -1 when no kind qualifies.
		/// </summary>
		public int StudentCapacity() {
			int capacity = 0;
			int result = -1;
			int teacher_hardware = ConfManager.Instance.SchoolParams["TeacherHardware"];
			foreach (HardwareKind kind_conf in ConfManager.Instance.HardwareKinds.Values) {
				if (kind_conf.must == 0 || kind_conf.capacity < 0 || kind_conf.kind == teacher_hardware) {
					continue;
				}
				capacity = 0;
				foreach (HardwareLevel level_conf in kind_conf.HardwareLevels.Values) {
					capacity += kind_conf.capacity * GetHardwareCount(kind_conf.kind, level_conf.level, true);
				}
				if (result < 0 || result > capacity) {
					result = capacity;
				}
			}
			return result;
		}

		/// <summary>
		/// Same as StudentCapacity, but only the kind named by the TeacherHardware parameter is
		/// measured; returns -1 when that kind is not required or has a negative capacity.
		/// </summary>
		public int TeacherCapacity() {
			int capacity = 0;
			int result = -1;
			int teacher_hardware = ConfManager.Instance.SchoolParams["TeacherHardware"];
			foreach (HardwareKind kind_conf in ConfManager.Instance.HardwareKinds.Values) {
				if (kind_conf.must == 0 || kind_conf.capacity < 0 || kind_conf.kind != teacher_hardware) {
					continue;
				}
				capacity = 0;
				foreach (HardwareLevel level_conf in kind_conf.HardwareLevels.Values) {
					capacity += kind_conf.capacity * GetHardwareCount(kind_conf.kind, level_conf.level, true);
				}
				if (result < 0 || result > capacity) {
					result = capacity;
				}
			}
			return result;
		}

		/// <summary>
		/// Counts buildings of one kind at exactly one level; an unknown kind gives 0.
		/// </summary>
		public int GetHardwareCount(int kind, int level, bool with_build = false) {
			if (!_hardware_dict.ContainsKey(kind)) {
				return 0;
			}
			int result = 0;
			foreach (HardwareData hardware in _hardware_dict[kind].Values) {
				if (level == hardware.Level) {
					// with_build true also counts buildings still under construction.
					if (with_build || hardware.State != HardwareState.Build) {
						result++;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Counts all buildings of a kind whatever their level; without with_build, buildings under
		/// construction are skipped.
		/// </summary>
		public int GetHardwareCount(int kind, bool with_build = false) {
			if (!_hardware_dict.ContainsKey(kind)) {
				return 0;
			}
			int result = 0;
			foreach (HardwareData hardware in _hardware_dict[kind].Values) {
				if (with_build || hardware.State != HardwareState.Build) {
					result++;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns null rather than throwing when either the kind or the ident is missing.
		/// </summary>
		public HardwareData GetHardware(int kind, int ident) {
			if (!_hardware_dict.ContainsKey(kind)) {
				return null;
			}
			if (!_hardware_dict[kind].ContainsKey(ident)) {
				return null;
			}
			return _hardware_dict[kind][ident];
		}

		/// <summary>
		/// Adds a new building in the Build state, its countdown taken from the build_day of the
		/// requested level, and returns true once it is stored.
		/// </summary>
		public bool BuildHardware(int kind, int level) {
			if (!_hardware_dict.ContainsKey(kind)) {
				_hardware_dict[kind] = new Dictionary<int, HardwareData>();
			}
			HardwareData hardware = new HardwareData(_school_info, ++_build_ident, kind, level, HardwareState.Build, ConfManager.Instance.HardwareKinds[kind].HardwareLevels[level].build_day);
			_hardware_dict[kind][hardware.Ident] = hardware;
			return true;
		}

		/// <summary>
		/// An unknown kind or ident returns false and skips the prestige recalculation; the kind's
		/// dictionary stays even when it becomes empty.
		/// </summary>
		public bool DestroyHardware(int kind, int ident) {
			if (!_hardware_dict.ContainsKey(kind)) {
				return false;
			}
			bool result = _hardware_dict[kind].Remove(ident);
			if (result) {
				_school_info.CalcPrestige();//破坏了一个，需要重新计算
			}
			return result;
		}

		/// <summary>
		/// Only a building in the Normal state can start an upgrade; Days becomes the upgrade_day
		/// of its current level, not of the next one.
		/// </summary>
		public bool UpgradeHardware(int kind, int ident) {
			if (!_hardware_dict.ContainsKey(kind)) {
				return false;
			}
			if (!_hardware_dict[kind].ContainsKey(ident)) {
				return false;
			}
			HardwareData hardware = _hardware_dict[kind][ident];
			if (hardware.State != HardwareState.Normal) {
				return false;
			}
			hardware.State = HardwareState.Upgrade;
			hardware.Days = ConfManager.Instance.HardwareKinds[kind].HardwareLevels[hardware.Level].upgrade_day;
			return true;
		}

		/// <summary>
		/// Only an Aging building can be renewed; it moves to Renew with the renew_day of its
		/// current level as its countdown.
		/// </summary>
		public bool RenewHardware(int kind, int ident) {
			if (!_hardware_dict.ContainsKey(kind)) {
				return false;
			}
			if (!_hardware_dict[kind].ContainsKey(ident)) {
				return false;
			}
			HardwareData hardware = _hardware_dict[kind][ident];
			if (hardware.State != HardwareState.Aging) {
				return false;
			}
			hardware.State = HardwareState.Renew;
			hardware.Days = ConfManager.Instance.HardwareKinds[kind].HardwareLevels[hardware.Level].renew_day;
			return true;
		}

		/// <summary>
		/// Every building is ticked, because changed is set apart from the call instead of
		/// short-circuiting; a single refresh event and a single prestige recalculation follow if
		/// any tick reported a change.
		/// </summary>
		protected override void DayHandle() {
			bool changed = false;
			foreach (Dictionary<int, HardwareData> hardware_dict in _hardware_dict.Values) {
				foreach (HardwareData hardware in hardware_dict.Values) {
					if (hardware.RefreshDay()) {
						changed = true;
					}
				}
			}
			if (changed) {
				DoRefreshEvent(OnDataRefresh);
				_school_info.CalcPrestige();
			}
		}

		/// <summary>
		/// The first pass takes each required kind with non-negative capacity and compares capacity
		/// times its buildings, including those under construction, with the teacher count for the
		/// teacher kind or with ExpectCount students for the others. HardwareWarn1 is raised with
		/// the kind name when the capacity falls short. The second pass raises HardwareWarn2 once
		/// per kind that has an aging building, because the break stops checking that kind.
		/// </summary>
		protected override void MonthHandle() {
			int count = 0;
			int student_count = _school_info.StudentInfo.ExpectCount;
			int teacher_count = _school_info.TeacherInfo.TotalCount;
			int teacher_hardware = ConfManager.Instance.SchoolParams["TeacherHardware"];
			foreach (HardwareKind kind_conf in ConfManager.Instance.HardwareKinds.Values) {
				if ((kind_conf.must == 0 || kind_conf.capacity < 0) ) {
					continue;
				}
				count = 0;
				foreach (HardwareLevel level_conf in kind_conf.HardwareLevels.Values) {
					count += kind_conf.capacity * GetHardwareCount(kind_conf.kind, level_conf.level, true);
				}
				if (kind_conf.kind == teacher_hardware && count < teacher_count) {
					DoPromptEvent(OnHardwarePrompt, string.Format(ConfManager.Instance.PromptKeys["HardwareWarn1"], kind_conf.name));
				} else if (kind_conf.kind != teacher_hardware && count < student_count) {
					DoPromptEvent(OnHardwarePrompt, string.Format(ConfManager.Instance.PromptKeys["HardwareWarn1"], kind_conf.name));
				}
			}
			HardwareKind kind_hardware;
			foreach (KeyValuePair<int, Dictionary<int, HardwareData>> kind_pair in _hardware_dict) {
				kind_hardware = ConfManager.Instance.HardwareKinds[kind_pair.Key];
				foreach (HardwareData hardware in kind_pair.Value.Values) {
					if (hardware.State == HardwareState.Aging) {
						DoPromptEvent(OnHardwarePrompt, string.Format(ConfManager.Instance.PromptKeys["HardwareWarn2"], kind_hardware.name));
						break;
					}
				}
			}
		}

		/// <summary>
		/// Shared by both Init overloads, so a load never mixes with earlier state.
		/// </summary>
		private void Reset() {
			_build_ident = 0;
			_hardware_dict.Clear();
		}

		/// <summary>
		/// Creates count buildings for each HardwareInits entry with consecutive idents from 1,
		/// using the constructor that takes no state or days.
		/// </summary>
		public override void Init() {
			Reset();
			HardwareData hardware;
			foreach (HardwareInit init_conf in ConfManager.Instance.HardwareInits) {
				for (int i = 0; i < init_conf.count; i++) {
					hardware = new HardwareData(_school_info, ++_build_ident, init_conf.kind, init_conf.level);
					if (!_hardware_dict.ContainsKey(hardware.Kind)) {
						_hardware_dict[hardware.Kind] = new Dictionary<int, HardwareData>();
					}
					_hardware_dict[hardware.Kind][hardware.Ident] = hardware;
				}
			}
		}

		/// <summary>
		/// A null table leaves the collection empty with the counter at 0, and a missing ident key
		/// also keeps 0. Each saved item is grouped by the Kind and Ident it restores, and a later
		/// item with the same pair replaces an earlier one.
		/// </summary>
		public override void Init(Hashtable table) {
			Reset();
			if (table == null) {
				return;
			}
			_build_ident = table.ContainsKey("ident") ? int.Parse(table["ident"].ToString()) : _build_ident;
			if (table.ContainsKey("hardware")) {
				HardwareData hardware;
				foreach (object item in table["hardware"] as ArrayList) {
					hardware = new HardwareData(_school_info);
					hardware.Init(item as Hashtable);
					if (!_hardware_dict.ContainsKey(hardware.Kind)) {
						_hardware_dict[hardware.Kind] = new Dictionary<int, HardwareData>();
					}
					_hardware_dict[hardware.Kind][hardware.Ident] = hardware;
				}
			}
		}

		/// <summary>
		/// Writes the counter and a flat list of every building; the kind grouping is not stored
		/// and is rebuilt on load from each item's Kind.
		/// </summary>
		public override Hashtable Pack() {
			ArrayList array = new ArrayList();
			Hashtable table = new Hashtable();
			table["ident"] = _build_ident;
			foreach (Dictionary<int, HardwareData> hardware_dict in _hardware_dict.Values) {
				foreach (HardwareData hardware in hardware_dict.Values) {
					array.Add(hardware.Pack());
				}
			}
			table["hardware"] = array;
			return table;
		}
	}
}
