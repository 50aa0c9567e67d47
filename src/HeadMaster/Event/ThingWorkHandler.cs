/*
 * Handles the two stages of a random "thing" event. ThingAppearHandler shows the event from the
 * ThingItems config and offers a decline (left), a pay-or-accept (right) and optionally a middle
 * button. The middle button opens the budget or teacher-state panel and leaves the popup open.
 * When left or right is chosen, OnHandleClick settles the money and stores the choice in the
 * thing's Args under "handle", then finishes. ThingResultHandler later shows the ThingResults
 * entry named by "rid". Its confirm button changes students or teachers according to add_flag and
 * up_flag, applies the result's effect value, and finishes. Both handlers route by id / 100: 1
 * student, 2 teacher, 3, 4 and 5 other kinds.
 */
using System;

using UnityEngine;
using UnityEngine.Events;

using HeadMaster.Base;
using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
    /// <summary>
    /// 事件出现，处理器。
    /// </summary>
    public class ThingAppearHandler : CommonHandler
    {
        /// <summary>
        /// Side panels opened by the middle button. Their controllers are fetched once in the
        /// constructor.
        /// </summary>
        private BudgetControl _budget_control;
        private TstateControl _tstate_control;

        /// <summary>
        /// 构造器。
        /// </summary>
        /// <param name="panel">面板游戏对象</param>
        /// <param name="budget_panel">预算面板</param>
        public ThingAppearHandler(GameObject panel, SchoolInfo school, IEventManager manager, GameObject budget_panel, GameObject tstate_panel) : base(panel, school, manager)
        {
            _popup_msg = ConfManager.Instance.PopupMsgs["ThingAppear"];
            // Each panel GameObject is expected to carry the matching control component.
            _budget_control = budget_panel.GetComponent<BudgetControl>();
            _tstate_control = tstate_panel.GetComponent<TstateControl>();
        }

        /// <summary>
        /// 事件处理的处理函数。
        /// </summary>
        /// <param name="info">事件参数</param>
        protected override void OnHandle(EventInfo info)
        {
            // A missing "id" argument falls back to 0, and ThingItems is looked up with that
            // value.
            int id = (info._args.ContainsKey("id") ? Int32.Parse(info._args["id"].ToString()) : 0);
            ThingItem conf = ConfManager.Instance.ThingItems[id];

            _popup_control.PlaySound(conf.sound);
            // Only the size of use_money is shown. For example, -300 and 300 both display as 300,
            // and the sign decides later whether the choice pays or earns.
            int fee = (conf.use_money > 0 ? conf.use_money : -conf.use_money);
            // The hundreds digit picks the layout. For example, id 205 gives 2, the teacher case.
            // An id whose quotient is outside 1–5 matches no case, so nothing is set on the popup
            // here.
            switch (id / 100)
            {
                case 1:
                    // 学生事件
                    int level = (info._args.ContainsKey("level") ? Int32.Parse(info._args["level"].ToString()) : -1);
                    // Without a "level" argument the template has only the fee as {0}. With one,
                    // the level name is {0} and the fee is {1}.
                    if (level < 0)
                    {
                        _popup_control.SetTitle(conf.name);
                        _popup_control.SetContent(string.Format(conf.desc, CommonTool.ValueToCStr(fee)));
                        // The left choice passes fee 0, so no money moves, and records handle -1.
                        _popup_control.SetButton(PopupButton.Left, conf.handle_left, () =>
                        {
                            OnHandleClick(id, 0, -1);
                        });
                        // The middle button appears only when the config gives it a label. It
                        // opens the budget panel without calling Finish, so the event stays open.
                        if (conf.handle_middle != string.Empty)
                        {
                            _popup_control.SetButton(PopupButton.Middle, conf.handle_middle, OnBudgetClick);
                        }
                        // The right choice passes the signed use_money and records handle 1.
                        _popup_control.SetButton(PopupButton.Right, conf.handle_right, () =>
                        {
                            OnHandleClick(id, conf.use_money, 1);
                        });
                    }
                    else
                    {
                        _popup_control.SetTitle(conf.name);
                        _popup_control.SetContent(string.Format(conf.desc,
                            ConfManager.Instance.StudentLevels[level].name,
                            CommonTool.ValueToCStr(fee)));
                        _popup_control.SetButton(PopupButton.Left, conf.handle_left, () =>
                        {
                            OnHandleClick(id, 0, -1);
                        });
                        if (conf.handle_middle != string.Empty)
                        {
                            _popup_control.SetButton(PopupButton.Middle, conf.handle_middle, OnBudgetClick);
                        }
                        _popup_control.SetButton(PopupButton.Right, conf.handle_right, () =>
                        {
                            OnHandleClick(id, conf.use_money, 1);
                        });
                    }
                    break;
                case 2:
                    // 老师事件
                    int level2 = (info._args.ContainsKey("level") ? Int32.Parse(info._args["level"].ToString()) : -1);
                    int subject = (info._args.ContainsKey("subject") ? Int32.Parse(info._args["subject"].ToString()) : -1);
                    // A teacher event with a level fills {0} with the teacher level name, {1} with
                    // the subject name and {2} with the fee. Without a level, only the fee is
                    // used.
                    if (level2 < 0)
                    {
                        _popup_control.SetTitle(conf.name);
                        _popup_control.SetContent(string.Format(conf.desc, CommonTool.ValueToCStr(fee)));
                        _popup_control.SetButton(PopupButton.Left, conf.handle_left, () =>
                        {
                            OnHandleClick(id, 0, -1);
                        });
                        if (conf.handle_middle != string.Empty)
                        {
                            // For teacher events, a positive have_flag sends the middle button to
                            // the teacher-state panel instead of the budget panel.
                            if (conf.have_flag > 0)
                            {
                                _popup_control.SetButton(PopupButton.Middle, conf.handle_middle, OnTstateClick);
                            }
                            else
                            {
                                _popup_control.SetButton(PopupButton.Middle, conf.handle_middle, OnBudgetClick);
                            }
                        }
                        _popup_control.SetButton(PopupButton.Right, conf.handle_right, () =>
                        {
                            OnHandleClick(id, conf.use_money, 1);
                        });
                    }
                    else
                    {
                        _popup_control.SetTitle(conf.name);
                        _popup_control.SetContent(string.Format(conf.desc, 
                            ConfManager.Instance.TeacherLevels[level2].name, 
                            ConfManager.Instance.TeachSubjects[subject].name, 
                            CommonTool.ValueToCStr(fee)));
                        _popup_control.SetButton(PopupButton.Left, conf.handle_left, () =>
                        {
                            OnHandleClick(id, 0, -1);
                        });
                        if (conf.handle_middle != string.Empty)
                        {
                            if (conf.have_flag > 0)
                            {
                                _popup_control.SetButton(PopupButton.Middle, conf.handle_middle, OnTstateClick);
                            }
                            else
                            {
                                _popup_control.SetButton(PopupButton.Middle, conf.handle_middle, OnBudgetClick);
                            }
                        }
                        _popup_control.SetButton(PopupButton.Right, conf.handle_right, () =>
                        {
                            OnHandleClick(id, conf.use_money, 1);
                        });
                    }
                    break;
                // Category 3 puts the organ name of the school's current level into {0} and the
                // fee into {1}.
                case 3:
                    _popup_control.SetTitle(conf.name);
                    _popup_control.SetContent(string.Format(conf.desc,
                        ConfManager.Instance.SchoolLevels[_school_info.Level].organ,
                        CommonTool.ValueToCStr(fee)));
                    _popup_control.SetButton(PopupButton.Left, conf.handle_left, () =>
                    {
                        OnHandleClick(id, 0, -1);
                    });
                    if (conf.handle_middle != string.Empty)
                    {
                        _popup_control.SetButton(PopupButton.Middle, conf.handle_middle, OnBudgetClick);
                    }
                    _popup_control.SetButton(PopupButton.Right, conf.handle_right, () =>
                    {
                        OnHandleClick(id, conf.use_money, 1);
                    });
                    break;
                // Categories 4 and 5 lay out the popup the same way: fee-only text and the
                // standard three buttons.
                case 4:
                    _popup_control.SetTitle(conf.name);
                    _popup_control.SetContent(string.Format(conf.desc, CommonTool.ValueToCStr(fee)));
                    _popup_control.SetButton(PopupButton.Left, conf.handle_left, () =>
                    {
                        OnHandleClick(id, 0, -1);
                    });
                    if (conf.handle_middle != string.Empty)
                    {
                        _popup_control.SetButton(PopupButton.Middle, conf.handle_middle, OnBudgetClick);
                    }
                    _popup_control.SetButton(PopupButton.Right, conf.handle_right, () =>
                    {
                        OnHandleClick(id, conf.use_money, 1);
                    });
                    break;
                case 5:
                    _popup_control.SetTitle(conf.name);
                    _popup_control.SetContent(string.Format(conf.desc, CommonTool.ValueToCStr(fee)));
                    _popup_control.SetButton(PopupButton.Left, conf.handle_left, () =>
                    {
                        OnHandleClick(id, 0, -1);
                    });
                    if (conf.handle_middle != string.Empty)
                    {
                        _popup_control.SetButton(PopupButton.Middle, conf.handle_middle, OnBudgetClick);
                    }
                    _popup_control.SetButton(PopupButton.Right, conf.handle_right, () =>
                    {
                        OnHandleClick(id, conf.use_money, 1);
                    });
                    break;
            }
        }

        /// <summary>
        /// 点击事件按钮发生的回调函数。
        /// </summary>
        protected void OnBudgetClick()
        {
            // Opens the budget panel with no argument. The thing popup stays up behind it.
            _budget_control.Show(null);
        }

        /// <summary>
        /// 点击事件按钮发生的回调函数。
        /// </summary>
        protected void OnTstateClick()
        {
            // Opens the teacher-state panel, also leaving the popup open.
            _tstate_control.Show(null);
        }

        /// <summary>
        /// 点击事件按钮发生的回调函数。
        /// </summary>
        /// <param name="id">事件ID</param>
        /// <param name="fee">费用</param>
        /// <param name="handle">处理方式</param>
        protected void OnHandleClick(int id, int fee, int handle)
        {
            // A zero or negative fee is income: use_money -500 adds 500. The left button's 0 adds
            // nothing.
            if (fee <= 0)
            {
                _school_info.IncreaseMoney(-fee);
            }
            else
            {
                // A positive fee must be affordable. On failure the MoneyLess prompt is shown and
                // the method returns before Finish, so the player can pick another option.
                if (!_school_info.DecreaseMoney(fee))
                {
                    _popup_control.SetPrompt(ConfManager.Instance.PromptKeys["MoneyLess"]);
                    return;
                }
            }
            // Records the choice (-1 or 1) on the stored thing, where the result stage can read
            // it.
            _school_info.ThingInfo.GetThing(id).Args["handle"] = handle;
            Finish();
        }
    }

    /// <summary>
    /// 事件结果，处理器。
    /// </summary>
    public class ThingResultHandler : CommonHandler
    {
        /// <summary>
        /// 构造器。
        /// </summary>
        /// <param name="panel">面板游戏对象</param>
        public ThingResultHandler(GameObject panel, SchoolInfo school, IEventManager manager) : base(panel, school, manager)
        {
            // Only the constructor reads this popup entry. The result texts and labels come from
            // ThingResults.
            _popup_msg = ConfManager.Instance.PopupMsgs["ThingResult"];
        }

        /// <summary>
        /// 事件处理的处理函数。
        /// </summary>
        /// <param name="info">事件参数</param>
        protected override void OnHandle(EventInfo info)
        {
            // A missing or non-positive "rid" means there is no result to show, so the event
            // finishes at once with no popup.
            int result_id = (info._args.ContainsKey("rid") ? Int32.Parse(info._args["rid"].ToString()) : 0);
            if (result_id <= 0)
            {
                Finish();
                return;
            }

            ThingResult conf = ConfManager.Instance.ThingResults[result_id];
            // conf.id links the result back to its ThingItem, which supplies the popup title and
            // the category.
            ThingItem item_conf = ConfManager.Instance.ThingItems[conf.id];

            _popup_control.PlaySound(conf.sound);
            // Level, subject and counts come from the stored thing's Args, not from the event
            // arguments.
            ThingData data = _school_info.ThingInfo.GetThing(conf.id);
            switch (conf.id / 100)
            {
                case 1:
                    // 学生事件
                    int level = (data.Args.ContainsKey("level") ? Int32.Parse(data.Args["level"].ToString()) : -1);
                    // Without a level the description is shown as is. With one, the student level
                    // name fills {0}.
                    if (level < 0)
                    {
                        _popup_control.SetTitle(item_conf.name);
                        _popup_control.SetContent(conf.desc);
                        // Every category has a single middle button that applies the result.
                        _popup_control.SetButton(PopupButton.Middle, conf.middle, () =>
                        {
                            OnHandleClick(conf, item_conf, data);
                        });
                    }
                    else
                    {
                        _popup_control.SetTitle(item_conf.name);
                        _popup_control.SetContent(string.Format(conf.desc, 
                            ConfManager.Instance.StudentLevels[level].name));
                        _popup_control.SetButton(PopupButton.Middle, conf.middle, () =>
                        {
                            OnHandleClick(conf, item_conf, data);
                        });
                    }
                    break;
                case 2:
                    // 老师事件
                    int level2 = (data.Args.ContainsKey("level") ? Int32.Parse(data.Args["level"].ToString()) : -1);
                    int subject = (data.Args.ContainsKey("subject") ? Int32.Parse(data.Args["subject"].ToString()) : -1);
                    // A teacher result with a level fills {0} with the teacher level name and {1}
                    // with the subject name.
                    if (level2 < 0)
                    {
                        _popup_control.SetTitle(item_conf.name);
                        _popup_control.SetContent(conf.desc);
                        _popup_control.SetButton(PopupButton.Middle, conf.middle, () =>
                        {
                            OnHandleClick(conf, item_conf, data);
                        });
                    }
                    else
                    {
                        _popup_control.SetTitle(item_conf.name);
                        _popup_control.SetContent(string.Format(conf.desc,
                            ConfManager.Instance.TeacherLevels[level2].name,
                            ConfManager.Instance.TeachSubjects[subject].name));
                        _popup_control.SetButton(PopupButton.Middle, conf.middle, () =>
                        {
                            OnHandleClick(conf, item_conf, data);
                        });
                    }
                    break;
                // Category 3 again fills {0} with the organ name of the current school level.
                case 3:
                    _popup_control.SetTitle(item_conf.name);
                    _popup_control.SetContent(string.Format(conf.desc,
                        ConfManager.Instance.SchoolLevels[_school_info.Level].organ));
                    _popup_control.SetButton(PopupButton.Middle, conf.middle, () =>
                    {
                        OnHandleClick(conf, item_conf, data);
                    });
                    break;
                case 4:
                    _popup_control.SetTitle(item_conf.name);
                    _popup_control.SetContent(conf.desc);
                    _popup_control.SetButton(PopupButton.Middle, conf.middle, () =>
                    {
                        OnHandleClick(conf, item_conf, data);
                    });
                    break;
                case 5:
                    _popup_control.SetTitle(item_conf.name);
                    _popup_control.SetContent(conf.desc);
                    _popup_control.SetButton(PopupButton.Middle, conf.middle, () =>
                    {
                        OnHandleClick(conf, item_conf, data);
                    });
                    break;
            }
        }

        /// <summary>
        /// 点击事件按钮发生的回调函数。
        /// </summary>
        /// <param name="conf">事件参数</param>
        /// <param name="item_conf">事件类型参数</param>
        /// <param name="data">事件数据</param>
        protected void OnHandleClick(ThingResult conf, ThingItem item_conf, ThingData data)
        {
            // Only categories 1 and 2 change people. Every break leaves the switch, and the effect
            // value and Finish below still run.
            switch (conf.id / 100)
            {
                case 1:
                    // 学生事件
                    int g_arg = (data.Args.ContainsKey("grade") ? Int32.Parse(data.Args["grade"].ToString()) : -1);
                    int l_arg = (data.Args.ContainsKey("level") ? Int32.Parse(data.Args["level"].ToString()) : -1);
                    int c_arg = (data.Args.ContainsKey("count") ? Int32.Parse(data.Args["count"].ToString()) : -1);
                    int s_arg = (data.Args.ContainsKey("skill") ? Int32.Parse(data.Args["skill"].ToString()) : -1);
                    // A missing level skips the student changes. A missing grade gives -1 to
                    // GetGradeInfo, and a null result also skips them.
                    if (l_arg < 0)
                    {
                        break;
                    }
                    StudentSkill skill = (StudentSkill) s_arg;
                    GradeInfo g_info = _school_info.StudentInfo.GetGradeInfo(g_arg, false);
                    if (g_info == null)
                    {
                        break;
                    }

                    StudentLevel level = ConfManager.Instance.StudentLevels[l_arg];
                    // Positive add_flag appends c_arg students with this level and skill, and
                    // negative removes them. Zero leaves headcount alone.
                    if (conf.add_flag > 0)
                    {
                        // 增加学生
                        _school_info.StudentInfo.AppendStudent(g_arg, l_arg, skill, c_arg);
                    }
                    else if (conf.add_flag < 0)
                    {
                        // 减少学生
                        _school_info.StudentInfo.RemoveStudent(g_arg, l_arg, skill, c_arg);
                    }
                    // The level change runs after any add or remove, so one result can both add
                    // students and then promote the same group.
                    if (conf.up_flag > 0)
                    {
                        // 等级上升
                        g_info.UpgradeStudent(l_arg, level.up_next, skill, c_arg);
                    }
                    else if (conf.up_flag < 0)
                    {
                        // 等级下降
                        g_info.UpgradeStudent(l_arg, level.down_next, skill, c_arg);
                    }
                    break;
                case 2:
                    // 老师事件
                    int subject = (data.Args.ContainsKey("subject") ? Int32.Parse(data.Args["subject"].ToString()) : -1);
                    int level2 = (data.Args.ContainsKey("level") ? Int32.Parse(data.Args["level"].ToString()) : -1);
                    int count2 = (data.Args.ContainsKey("count") ? Int32.Parse(data.Args["count"].ToString()) : -1);
                    int birth = (data.Args.ContainsKey("birth") ? Int32.Parse(data.Args["birth"].ToString()) : -1);

                    // Teacher changes need both a level and a subject.
                    if (level2 < 0 || subject < 0)
                    {
                        break;
                    }
                    TeacherInfo info = _school_info.TeacherInfo;
                    TeacherLevel level3 = ConfManager.Instance.TeacherLevels[level2];
                    // The changes are applied once per teacher. When "count" is missing, count2 is
                    // -1 and the loop does not run.
                    for (int i = 0; i < count2; i++)
                    {
                        // Each iteration adds or removes one teacher of this level and subject. An
                        // added teacher gets the stored "birth" value, or -1 if there is none.
                        if (conf.add_flag > 0)
                        {
                            // 增加老师
                            info.AppendTeacher(level2, subject, birth);
                        }
                        else if (conf.add_flag < 0)
                        {
                            // 减少老师
                            info.RemoveTeacher(level2, subject);
                        }
                        // Then moves one teacher of that level and subject to up_next or
                        // down_next, following up_flag's sign.
                        if (conf.up_flag > 0)
                        {
                            // 等级上升
                            info.UpgradeTeacher(level2, level3.up_next, subject);
                        }
                        else if (conf.up_flag < 0)
                        {
                            // 等级下降
                            info.UpgradeTeacher(level2, level3.down_next, subject);
                        }
                    }
                    break;
            }
            // Applies the result's school-wide effect for every category, including the ones with
            // no people changes.
            _school_info.AddValue(conf.effect_type, conf.effect_value);
            Finish();
        }
    }
}
