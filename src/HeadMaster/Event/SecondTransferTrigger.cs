/*
 * Works like the first transfer trigger. When transfers are enabled, it picks a grade that is off
 * its target and queues one event for a transfer in or out, with per-level counts drawn by
 * configured weights. It differs in three ways. The target comes from GradeTarget with true as its
 * second argument. Repute is compared against the school's own Repute. Every transferred student,
 * in either direction, adds a charge term that the event also carries.
 */
using System.Collections.Generic;

using UnityEngine;

using HeadMaster.Conf;
using HeadMaster.Data;
using HeadMaster.Base;
using HeadMaster.Event;

namespace HeadMaster.Event
{
    // 教务部触发
    public class SecondTransferTrigger : TransferTrigger
    {
        public SecondTransferTrigger(SchoolInfo school, IEventManager manager) : base(school, manager)
        {
        }

        // 开始
        protected override void OnStart()
        {
        }

        // 触发
        protected override void OnWork()
        {
            EnrollInfo enroll_info = _school_info.EnrollInfo;
            if (!enroll_info.TransferState) {
                return;
            }

            int grade; int target;
            // 收费随机信息
            EnrollCharge enroll_charge = GetCharge(enroll_info.SchoolLevel, enroll_info.EnrollCharge);
            // 年级信息
            GradeInfo grade_info = GetGrade(out grade, out target);
            // 年级招生信息
            EnrollData enroll_data = enroll_info.GradeEnroll(grade);

            // When no grade qualifies, GetGrade returns null with grade left at 0, and the call
            // ends here.
            if (grade_info == null || enroll_charge == null || enroll_data == null) {
                return;
            }

            // 选择随机情况
            EnrollRandom random_conf = GetRandom(enroll_charge, enroll_data.Ratio);

            // 选择和删除学生流程
            if (target < grade_info.TotalCount) {
                TransferOut(grade, target, enroll_data, grade_info, random_conf);
            } else {
                // GetGrade never returns a grade already at its target, so this branch means the
                // grade is below it.
                TransferIn(grade, target, enroll_data, grade_info, random_conf);
            }
        }

        // 停止
        protected override void OnStop()
        {
        }

        // 移入新年级学生
        private void TransferIn(int grade, int target, EnrollData enroll_data, GradeInfo grade_info, EnrollRandom random_conf)
        {
            // 当前数量
            int curr = grade_info.TotalCount;

            // 实际数量
            int count = ConfManager.Instance.Random(target / 8, target / 4);
            // The draw between target/8 and target/4 is capped at the room left. Example: with a
            // target of 24 and 20 students, the bounds are 3 and 6, and a draw of 6 is cut to 4.
            if (count + curr > target) {
                count = target - curr;
            }

            // 学生数量统计
            int i=0, j, level_collect;

            int fees = 0;
            // The sum over admitted students of EnrollCharge × charge_ratios[level] / 200, each
            // term truncated by integer division. Example: a charge of 1000 with ratio 30 adds
            // 150, while a charge of 333 with ratio 1 adds 0.
            int charge = 0;
            int admit_num = 0;
            Dictionary<int, int> level_info = new Dictionary<int, int>();

            EnrollInfo enroll_info = _school_info.EnrollInfo;
            SchoolLevel school_level = ConfManager.Instance.SchoolLevels[enroll_info.SchoolLevel];
            // 学生进入
            while ((--count) >= 0) {
                // The roll walks down the weights in order; levels[j] names the level that
                // weights[j] belongs to.
                i = ConfManager.Instance.Random(0, random_conf.total_weight);
                for (j=0; j<random_conf.weights.Count; j++){
                    if (i < random_conf.weights[j]) {
                        // 记录数量
                        level_collect = random_conf.levels[j];
                        if (level_info.ContainsKey(level_collect)) {
                            level_info[level_collect]++;
                        } else {
                            level_info[level_collect] = 1;
                        }
                        // 记录数量
                        admit_num ++;
                        // 收取学费
                        fees += school_level.choose_fees[level_collect];
                        // 收取捐赠
                        charge += _school_info.EnrollInfo.EnrollCharge * school_level.charge_ratios[level_collect] / 200;
                        break;
                    }
                    i -= random_conf.weights[j];
                }
            }
            // When no student was placed, no event is queued.
            if (admit_num == 0) {
                return;
            }

            // 分析转学拉取学生原因
            TransferType reason = TransferType.None;
            // Uses the same ordered tests as the first trigger's TransferIn, except that repute is
            // taken from the school's Repute rather than EnrollInfo.SchoolRepute.
            if (enroll_data.Level < enroll_info.SchoolLevel) {
                reason = TransferType.Level;
            } else if (enroll_data.Charge > enroll_info.EnrollCharge) {
                reason = TransferType.Charge;
            } else {
                int enroll_repute = ConfManager.Instance.GetSchoolReputeLevel(enroll_data.Repute);
                int school_repute = ConfManager.Instance.GetSchoolReputeLevel(_school_info.Repute);
                if (enroll_repute < school_repute) {
                    reason = TransferType.Repute;
                }
            }

            // 生成事件
            EventInfo curr_event = _event_manager.AllocEvent();
            // In addition to the fees, this event carries the summed charge.
            curr_event._name = "SecondTransferIn";
            curr_event._args["grade"] = grade;
            curr_event._args["fees"] = fees;
            curr_event._args["charge"] = charge;
            curr_event._args["info"] = HashCodeTool.Encode(level_info);
            curr_event._args["count"] = admit_num;
            curr_event._args["reason"] = (int)reason;
            _event_manager.AppendEvent(curr_event);
        }

        // 移出学生
        private void TransferOut(int grade, int target, EnrollData enroll_data, GradeInfo grade_info, EnrollRandom random_conf)
        {
            EnrollInfo enroll_info = _school_info.EnrollInfo;

            // 当前数量
            int curr = grade_info.TotalCount;

            // 计划数量
            int plan = enroll_info.GradePlan(grade);

            // 实际数量
            int count = ConfManager.Instance.Random(plan / 8, plan / 4);
            // Sized from the grade's plan, then capped so the grade stays at or above its target.
            // Example: with a plan of 32, 40 students and a target of 37, the bounds are 4 and 8,
            // and a draw of 6 is cut to 3.
            if (curr - count < target) {
                count = curr - target;
            }

            // 学生数量统计
            int i, j, level_temp;
            Dictionary<int, int> level_dict = new Dictionary<int, int>();
            // A per-level count of the students with StudentSkill.None, decremented as students
            // are picked so that no level goes below zero.
            foreach (StudentData student_data in grade_info.LevelDict.Values) {
                level_dict[student_data.Level] = student_data.GetStudent(StudentSkill.None);
            }

            // 移除学生记录
            int total_num = 0;
            int transfer_num = 0;
            int charge = 0;
            List<int> valid_id = new List<int>();
            Dictionary<int, int> level_info = new Dictionary<int, int>();

            // 移除学生
            SchoolLevel school_level = ConfManager.Instance.SchoolLevels[enroll_info.SchoolLevel];
            while ((--count) >= 0) {
                // The weights are summed again each pass over the levels that still have students,
                // so a level drops out once it is empty.
                total_num = 0;
                valid_id.Clear();
                for (i=0; i<random_conf.levels.Count; i++){
                    level_temp = random_conf.levels[i];
                    if (level_dict.ContainsKey(level_temp) && level_dict[level_temp] > 0) {
                        valid_id.Add(i);
                        total_num += random_conf.weights[i];
                    }
                }
                // When no weighted level has students left, the loop ends early, and transfer_num
                // can fall short of the capped count.
                if (valid_id.Count == 0) {
                    break;
                }

                j = ConfManager.Instance.Random(0, total_num);

                foreach (int id in valid_id) {
                    if (j < random_conf.weights[id]) {
                        level_temp = random_conf.levels[id];
                        if (level_info.ContainsKey(level_temp)) {
                            level_info[level_temp]++;
                        } else {
                            level_info[level_temp] = 1;
                        }
                        level_dict[level_temp]--;
                        transfer_num++;
                        // Each removed student adds the same truncated charge term as in
                        // TransferIn, using the level just picked.
                        charge += _school_info.EnrollInfo.EnrollCharge * school_level.charge_ratios[level_temp] / 200;
                        break;
                    }
                    j -= random_conf.weights[id];
                }
            }
            if (transfer_num == 0) {
                return;
            }

            // 分析转学拉取学生原因
            TransferType reason = TransferType.None;
            // Tests Level, then Charge, then Repute against the school's Repute, then Hardware,
            // with the comparisons reversed from TransferIn; the first match wins.
            if (enroll_data.Level > enroll_info.SchoolLevel) {
                reason = TransferType.Level;
            } else if (enroll_data.Charge < enroll_info.EnrollCharge) {
                reason = TransferType.Charge;
            } else {
                int enroll_repute = ConfManager.Instance.GetSchoolReputeLevel(enroll_data.Repute);
                int school_repute = ConfManager.Instance.GetSchoolReputeLevel(_school_info.Repute);
                if (enroll_repute > school_repute) {
                    reason = TransferType.Repute;
                } else if (_school_info.HardwareInfo.StudentCapacity() < _school_info.StudentInfo.TotalCount1) {
                    reason = TransferType.Hardware;
                }
            }

            // 生成事件
            EventInfo curr_event = _event_manager.AllocEvent();
            curr_event._name = "SecondTransferOut";
            curr_event._args["grade"] = grade;
            curr_event._args["charge"] = charge;
            curr_event._args["info"] = HashCodeTool.Encode(level_info);
            curr_event._args["count"] = transfer_num;
            curr_event._args["reason"] = (int)reason;
            _event_manager.AppendEvent(curr_event);
        }

        // 获取年级
        private GradeInfo GetGrade(out int grade, out int target)
        {
            grade = 0; target = 0;
            List<int> random_list = ConfManager.Instance.RandomGradeList();
            foreach (int grade_iter in random_list) {
                // Unlike the first trigger, the target comes from GradeTarget with true as its
                // second argument.
                target = _school_info.EnrollInfo.GradeTarget(grade_iter, true);
                GradeInfo grade_info = _school_info.StudentInfo.GetGradeInfo(grade_iter, false);
                if (grade_info != null && grade_info.TotalCount > 0 && target > 0 && target != grade_info.TotalCount) {
                    grade = grade_iter;
                    return grade_info;
                }
            }
            return null;
        }
    }
}
