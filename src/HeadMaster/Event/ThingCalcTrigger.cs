/*
 * Runs the life cycle of configured things for one school. Each OnWork pass walks every ThingItem.
 * An item whose ThingData reports a result day is settled through CalcResult. Any other item is
 * screened by school level, teaching mode, whether it is already active and money, and only then
 * tried through CalcAppear. CalcAppear picks what the thing concerns (a grade and student level, a
 * teacher level with subject and birth year, or nothing), rolls it against the configured appear
 * bands, fills the ThingData timers and arguments and posts a ThingAppear event through the
 * inherited _event_manager.
 */
using System.Collections.Generic;
using HeadMaster.Data;
using HeadMaster.Conf;
using UnityEngine;

namespace HeadMaster.Event
{
  public class ThingCalcTrigger : CommonTrigger
  {
    public ThingCalcTrigger(SchoolInfo school, IEventManager manager)
      : base(school, manager)
    {
    }

    /// <summary>
    /// Items are visited in the order of ConfManager.ThingItems.Values, and that order decides
    /// which eligible item gets the one new appearance a pass allows.
    /// </summary>
    protected override void OnWork()
    {
      bool appear;
      ThingData info;
      ThingInfo mgr;

      // appear limits a pass to one new thing; items on their result day are still settled after
      // it is set, since that branch never reads the flag.
      appear = false;
      mgr = _school_info.ThingInfo;
      foreach(ThingItem item in ConfManager.Instance.ThingItems.Values)
      {
        info = mgr.GetThing(item.id);
        // RefreshDay is called on every item before any filter runs; when it returns true the item
        // goes to CalcResult, whose return value is ignored here.
        if (info.RefreshDay()) //结果日
        {
          CalcResult(item, info);
        }
        else
        { 
          if (item.level_limit > _school_info.Level) //等级检测
          {
            continue;
          }
          // teach_flag below zero keeps the item to schools where Teach is false, above zero to
          // schools where it is true; zero accepts both.
          if (item.teach_flag < 0 && _school_info.Teach
            || item.teach_flag > 0 && !_school_info.Teach)
          { //教学类型检测
            continue;
          }
          // A positive KeepDay marks an item already active, so it cannot appear again until that
          // count is cleared.
          if (info.KeepDay > 0) //已有该物件
          {
            continue;
          }
          // The test is >=, so with use_money 500 the item is skipped at Money 500 and allowed at
          // 501.
          if (item.use_money >= _school_info.Money) //金钱限制
          {
            continue;
          }
          if (appear)
          { //本月以及产生其他物件， 不将产生新的物件（只能结果日产生）
            continue;
          }
          // appear is set only on success, so a failed roll lets the next eligible item try.
          if (CalcAppear(item, info))
          {
            appear = true;
          }
        }
      }
    }

    /// <summary>
    /// Chooses the student level for a student thing and returns false when the grade has none. If
    /// count &lt;= 0, no students are needed and level is -1. If have_flag &lt; 0, any configured
    /// level is accepted. Otherwise only levels where the grade holds more than count students
    /// qualify, and one of those is drawn at random; skill is always 0, and the count query uses
    /// skill 0 too.
    /// </summary>
    private bool RandStudentLv(GradeInfo info, ThingItem conf, out int level, out int skill)
    {
      List<int> list;

      skill = 0;
      if (conf.count <= 0)
      {
        level = -1;
        return true;
      }

      if (conf.have_flag < 0)
      {
        level = conf.levels[ConfManager.Instance.Random(0, conf.levels.Count)];
        return true;
      }

      list = new List<int>();
      foreach(int lv in conf.levels)
      {
        // Strictly greater: with count 3, a level holding exactly 3 students is not offered.
        if (info.GetLevelSkill(lv, (StudentSkill)skill) > conf.count)
        {
          list.Add(lv);
        }
      }
      if (list.Count == 0)
      {
        level = -1;
        return false;
      }

      level = list[ConfManager.Instance.Random(0, list.Count)];
      return true;
    }

    /// <summary>
    /// Follows the same count and have_flag rules as RandStudentLv. When teachers are required, it
    /// returns the first (level, subject) pair with more than count teachers. Levels are scanned in
    /// configured order and subjects in the order RandomSubjectList gives, so only the subject side
    /// is shuffled.
    /// </summary>
    private bool RandTeacherLv(TeacherInfo info, ThingItem conf, out int level, out int subject)
    {
      List<int> slist;

      if (conf.count <= 0)
      {
        level = -1;
        subject = -1;
        return true;
      }
      if (conf.have_flag < 0)
      {
        level = conf.levels[ConfManager.Instance.Random(0, conf.levels.Count)];
        subject = RandTeacherSub();
        return true;
      }

      slist = ConfManager.Instance.RandomSubjectList();
      foreach (int lv in conf.levels)
      {
        foreach(int sub in slist)
        {
          if (info.SubjectLevelCount(sub, lv) > conf.count)
          {
            level = lv;
            subject = sub;
            return true;
          }
        }
      }

      level = -1;
      subject = -1;
      return false;
    }

    /// <summary>
    /// Weighted subject draw where a subject without a teacher counts 100 times its weight. For two
    /// subjects of weight 10, one covered and one not, the weights are 10 and 1000 (total 1010): a
    /// roll of 0-9 gives the covered one and 10-1009 the other. If the walk picks nothing, 1 is
    /// returned.
    /// </summary>
    private int RandTeacherSub()
    {
      int weight, total;
      List<TeachSubject> list;
      Dictionary<int, int> subject_weights;

      total = 0;
      list = new List<TeachSubject>();
      subject_weights = new Dictionary<int, int>();
      foreach(TeachSubject subject in ConfManager.Instance.TeachSubjects.Values)
      {
        list.Add(subject);
        if (_school_info.TeacherInfo.CheckTeacher(subject.id))
        { //已经有老师选修
          weight = subject.weight;
        }
        else
        {
          weight = subject.weight * 100;
        }
        total += weight;
        subject_weights[subject.id] = weight;
      }
      int rnd = ConfManager.Instance.Random(0, total);
      foreach(TeachSubject subject in list)
      {
        if (rnd < subject_weights[subject.id])
        {
          return subject.id;
        }
        rnd -= subject_weights[subject.id];
      }

      return 1;
    }

    /// <summary>
    /// Turns a teacher level into a birth year: the current year minus a random age for that level;
    /// level -1 (no teacher needed) gives 0.
    /// </summary>
    private int RandTeacherBth(int level)
    {
      if (level < 0)
      {
        return 0;
      }
      return _school_info.TimeManager.CurrentYear - ConfManager.Instance.RandomTeacherAge(level);
    }

    /// <summary>
    /// The category is id / 100 (id 215 gives case 2, teacher), and a quotient outside 1 to 5
    /// returns false. Each ThingAppear band whose inclusive [down_limit, up_limit] holds the school
    /// value gets its own Random(0, 100) &lt; rate roll, a rate percent chance. The first band to
    /// pass sets KeepDay and ResultDay, stores the case's arguments in data.Args and posts them in
    /// a ThingAppear event.
    /// </summary>
    protected virtual bool CalcAppear(ThingItem item_conf, ThingData data)
    {
      int value;
      List<ThingAppear> list;

      list = ConfManager.Instance.ThingAppears[item_conf.id];
      switch (item_conf.id/100)
      {
      #region StudentThing
        case 1:
          int skill;
          List<int> glist;
          GradeInfo info;
          // Grades are tried in random order. A grade is skipped if it is missing, has HTestData
          // state other than None, or has no qualifying level; a failed roll also moves on to the
          // next grade.
          glist = ConfManager.Instance.RandomGradeList();
          foreach(int gClass in glist)
          {
            info = _school_info.StudentInfo.GetGradeInfo(gClass, false);
            if (info==null || info.HTestData.State != HTestState.None)
            {
              continue;
            }
            if (!RandStudentLv(info, item_conf, out int gLevel, out skill))
            {
              continue;
            }
            value = (int)_school_info.GetValue(item_conf.limit_type, gClass, gLevel);
            foreach(ThingAppear ta in list)
            {
              if (item_conf.id > 112)
              {
                Debug.LogError(item_conf.name);
                Debug.LogError(ta.down_limit);
                Debug.LogError(ta.up_limit);
              }
              if (ta.down_limit <= value && ta.up_limit >= value
                && ConfManager.Instance.Random(0, 100) < ta.rate)
              {
                data.Args["grade"] = gClass;
                data.Args["level"] = gLevel;
                data.Args["skill"] = skill;
                data.Args["count"] = item_conf.count;
                // The + 1 lets keep_up and result_up themselves be drawn, since the upper bound of
                // Random is exclusive where it indexes lists.
                data.KeepDay = ConfManager.Instance.Random(ta.keep_down, ta.keep_up + 1);
                data.ResultDay = ConfManager.Instance.Random(ta.result_down, ta.result_up + 1);
                //发布物资产生事件
                EventInfo _event = _event_manager.AllocEvent();
                _event._name = "ThingAppear";
                _event._args["id"] = item_conf.id;
                _event._args["grade"] = gClass;
                _event._args["level"] = gLevel;
                _event._args["skill"] = skill;
                _event._args["count"] = item_conf.count;
                _event_manager.AppendEvent(_event);
                return true;
              }
            }
          }
          break;
      #endregion
      #region TeacherThing
        case 2:
          // There is a single draw here, unlike the student case: if no level and subject qualify,
          // the item does not appear this pass.
          if (!RandTeacherLv(_school_info.TeacherInfo, item_conf, 
            out int tLevel, out int subject))
          {
            break;
          }
          int birth = RandTeacherBth(tLevel);
          value = (int)_school_info.GetValue(item_conf.limit_type, -1, -1);
          foreach(ThingAppear ta in list)
          {
            if (ta.down_limit <= value && ta.up_limit >= value
              && ConfManager.Instance.Random(0, 100) < ta.rate)
            {
              data.Args["level"] = tLevel;
              data.Args["subject"] = subject;
              data.Args["count"] = item_conf.count;
              data.Args["birth"] = birth;
              data.KeepDay = ConfManager.Instance.Random(ta.keep_down, ta.keep_up + 1);
              data.ResultDay = ConfManager.Instance.Random(ta.result_down, ta.result_up + 1);
              //发布物资产生事件
              EventInfo _event = _event_manager.AllocEvent();
              _event._name = "ThingAppear";
              _event._args["id"] = item_conf.id;
              _event._args["level"] = tLevel;
              _event._args["subject"] = subject;
              _event._args["count"] = item_conf.count;
              _event._args["birth"] = birth;
              _event_manager.AppendEvent(_event);
              return true;
            }
          }
          break;
      #endregion
      #region PartThing
        case 3:
          value = (int)_school_info.GetValue(item_conf.limit_type, -1, -1);
          foreach(ThingAppear ta in list)
          {
            if (ta.down_limit <= value && ta.up_limit >= value
              && ConfManager.Instance.Random(0, 100) < ta.rate)
            {
              data.KeepDay = ConfManager.Instance.Random(ta.keep_down, ta.keep_up + 1);
              data.ResultDay = ConfManager.Instance.Random(ta.result_down, ta.result_up + 1);
              //发布物资产生事件
              EventInfo _event = _event_manager.AllocEvent();
              _event._name = "ThingAppear";
              _event._args["id"] = item_conf.id;
              _event_manager.AppendEvent(_event);
              return true;
            }
          }
          break;
      #endregion
      #region HardwareThing
        case 4:
          // Hardware things only appear while HaveAging is true.
          if (!_school_info.HardwareInfo.HaveAging())
          {
            break;
          }
          value = (int)_school_info.GetValue(item_conf.limit_type, -1, -1);
          foreach(ThingAppear ta in list)
          {
            if (ta.down_limit <= value && ta.up_limit >= value
              && ConfManager.Instance.Random(0, 100) < ta.rate)
            {
              data.KeepDay = ConfManager.Instance.Random(ta.keep_down, ta.keep_up + 1);
              data.ResultDay = ConfManager.Instance.Random(ta.result_down, ta.result_up + 1);
              //发布物资产生事件
              EventInfo _event = _event_manager.AllocEvent();
              _event._name = "ThingAppear";
              _event._args["id"] = item_conf.id;
              _event_manager.AppendEvent(_event);
              return true;
            }
          }
          break;
      #endregion
      #region GameThing
        case 5:
          value = (int)_school_info.GetValue(item_conf.limit_type, -1, -1);
          foreach(ThingAppear ta in list)
          {
            if (ta.down_limit <= value && ta.up_limit >= value
              && ConfManager.Instance.Random(0, 100) < ta.rate)
            {
              data.KeepDay = ConfManager.Instance.Random(ta.keep_down, ta.keep_up + 1);
              data.ResultDay = ConfManager.Instance.Random(ta.result_down, ta.result_up + 1);
              //发布物资产生事件
              EventInfo _event = _event_manager.AllocEvent();
              _event._name = "ThingAppear";
              _event._args["id"] = item_conf.id;
              _event_manager.AppendEvent(_event);
              return true;
            }
          }
          break;
      #endregion
      }

      return false;
    }

    /// <summary>
    /// Settles an item on its result day. The value stored under Args["handle"] (-1 if absent)
    /// selects the result list. A 0-99 roll then walks the cumulative weights: with weights 30, 50,
    /// 20, a roll of 65 passes the first (leaving 35) and takes the second. If the weights sum to
    /// less than 100, a high roll matches nothing and no event is posted.
    /// </summary>
    protected virtual bool CalcResult(ThingItem item_conf, ThingData data)
    {
      int handle;
      List<ThingResult> list;

      handle = -1;
      if (data.Args.ContainsKey("handle"))
        handle = int.Parse(data.Args["handle"].ToString());

      list = ConfManager.Instance.ThingResult2s[item_conf.id][handle];
      int rnd_weight = ConfManager.Instance.Random(0, 100);
      foreach(ThingResult res in list)
      {
        if (rnd_weight < res.weight)
        {
          EventInfo _event = _event_manager.AllocEvent();
          _event._name = "ThingResult";
          _event._args["rid"] = res.rid;
          _event_manager.AppendEvent(_event);
          return true;
        }
        rnd_weight -= res.weight;
      }

      return false;
    }
    /// <summary>
    /// Always passes the check, leaving all gating to the filters in OnWork.
    /// </summary>
    protected override bool OnCheck() 
    {
      return true;
    }
  }
}
