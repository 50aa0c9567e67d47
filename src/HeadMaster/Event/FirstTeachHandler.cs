/*
 * Popup handlers for the start and stop of the two teaching terms. The start handlers count
 * students per grade, and the first-term handler also works out tuition from the enrollment charge
 * and the level's per-level percentages. Both then show a summary whose middle button walks grade
 * by grade through CourseControl using a self-passing callback. When no further grade exists, the
 * first-term handler adds the collected charge to the school's money, and both call TeachStart
 * with a flag that tells the terms apart. The stop handlers show the year span, call TeachStop and
 * finish.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using HeadMaster.Data;
using HeadMaster.Conf;

namespace HeadMaster.Event
{
    public class FirstTeachStartHandler : CommonHandler
    {
        protected CourseControl _course_control;
        /// <summary>
        /// OnHandle resets and fills this value, and Callback reads it after the last grade, so the
        /// amount shown in the popup is the amount paid. Because of the reset, handling the event
        /// twice does not add the charge twice.
        /// </summary>
        private int _total_charge;

        public FirstTeachStartHandler( GameObject panel
            , SchoolInfo school
            , IEventManager manager
            , GameObject course_panel )
            : base( panel, school, manager )
        {
            _total_charge = 0;
            _popup_msg = ConfManager.Instance.PopupMsgs["FirstTeachStart"];
            _course_control = course_panel.GetComponent<CourseControl>();
        }

        protected override void OnHandle( EventInfo info )
        {
            _total_charge = 0;
            int c, charge, sc, ac;
            int new_count = 0;
            int msum = 0;
            int msc = 0;
            int mac = 0;
            // msum, msc and mac total all students, S-level students and A-level students over
            // every grade.
            foreach( int grade in ConfManager.Instance.StudentGrades.Keys )
            {
                // Grade keys are one-based while GetGradeInfo is zero-based, hence grade - 1. Key
                // 1 gives the incoming class count shown as new_count.
                c = CalcCharge( grade - 1, out charge, out sc, out ac );
                msum += c;
                msc += sc;
                mac += ac;
                _total_charge += charge;
                if( grade - 1 == 0 )
                {
                    new_count = c;
                }
            }
            int ttc = _school_info.TeacherInfo.TotalCount;
            int tsc = _school_info.TeacherInfo.LevelCount( ConfManager.Instance.SchoolParams["TeacherSLevel"] );
            int tac = _school_info.TeacherInfo.LevelCount( ConfManager.Instance.SchoolParams["TeacherALevel"] );
            int now = _school_info.TimeManager.CurrentYear;
            int next = now + 1;
            _popup_control.SetTitle( _popup_msg.title );
            // The template's placeholders map to these 14 arguments in order. They are the years,
            // the new count, the totals, then name/count pairs for student S and A levels and for
            // teacher S and A levels, then the charge. A placeholder index above 13 makes
            // string.Format throw a FormatException.
            _popup_control.SetContent( string.Format( _popup_msg.content, now, next
                , new_count, msum, ttc
                , ConfManager.Instance.StudentLevels[ConfManager.Instance.SchoolParams["StudentSLevel"]].name, msc
                , ConfManager.Instance.StudentLevels[ConfManager.Instance.SchoolParams["StudentALevel"]].name, mac
                , ConfManager.Instance.TeacherLevels[ConfManager.Instance.SchoolParams["TeacherSLevel"]].name, tsc
                , ConfManager.Instance.TeacherLevels[ConfManager.Instance.SchoolParams["TeacherALevel"]].name, tac
                , _total_charge
                ) );
            // Starts the grade walk at index 0. Money is added only after every grade's course
            // panel has been shown.
            _popup_control.SetButton( PopupButton.Middle, _popup_msg.middle, () => { Callback( 0 ); } );
        }

        /// <summary>
        /// If the zero-based grade index exists, this shows CourseControl for grade + 1 and passes
        /// itself with the new value as the panel's callback. Example with indices 0, 1 and 2
        /// present: Show runs for 1, 2 and 3. Callback(3) then finds no grade, adds _total_charge,
        /// starts the first term with TeachStart(true) and finishes.
        /// </summary>
        protected virtual void Callback( int grade )
        {
            if( _school_info.StudentInfo.GetGradeInfo( grade, false ) != null )
            {
                grade++;
                // The lambda captures grade after the increment, so the next call checks the
                // following index.
                _course_control.Show( grade, () => { Callback( grade ); } );
            }
            else
            {
                _school_info.IncreaseMoney( _total_charge );
                _school_info.TeachStart( true );
                Finish();
            }
        }

        /// <summary>
        /// Returns the number of students at the levels listed in the school level's charge_ratios,
        /// and through charge the tuition for those levels only. scount and acount are the S-level
        /// and A-level counts whether or not those levels have a ratio. A missing grade yields
        /// zeros in every output.
        /// </summary>
        private int CalcCharge( int grade, out int charge, out int scount, out int acount )
        {
            charge = 0;
            scount = 0;
            acount = 0;
            GradeInfo info = _school_info.StudentInfo.GetGradeInfo( grade, false );
            if( info == null )
            {
                return 0;
            }
            long val = 0;
            int c = 0;
            int tc = 0;
            SchoolLevel conf = ConfManager.Instance.SchoolLevels[_school_info.Level];
            // Each entry maps a student level to a percentage of EnrollCharge. Example: 40
            // students at a charge of 500 with ratio 80 gives 40 × 500 = 20000, then 20000 × 80 /
            // 100 = 16000 added to charge.
            foreach( KeyValuePair<int, int> kvp in conf.charge_ratios )
            {
                c = info.GetLevelCount( kvp.Key );
                tc += c;
                val = c * _school_info.EnrollInfo.EnrollCharge;
                // val is long, so the percentage multiply and the divide by 100 run in 64-bit
                // arithmetic. The division truncates, and the cast back to int is done per level.
                val = val * kvp.Value / 100;
                charge = charge + (int)val;
            }
            scount = info.GetLevelCount( ConfManager.Instance.SchoolParams["StudentSLevel"] );
            acount = info.GetLevelCount( ConfManager.Instance.SchoolParams["StudentALevel"] );
            return tc;
        }
    }

    public class FirstTeachStopHandler : CommonHandler
    {
        public FirstTeachStopHandler( GameObject panel
            , SchoolInfo school
            , IEventManager manager )
            : base( panel, school, manager )
        {
            _popup_msg = ConfManager.Instance.PopupMsgs["FirstTeachStop"];
        }

        /// <summary>
        /// Shows the previous year as {0} and the current year as {1}. The click ends the term
        /// through TeachStop.
        /// </summary>
        protected override void OnHandle( EventInfo info )
        {
            int now = _school_info.TimeManager.CurrentYear;
            int year = now - 1;
            _popup_control.SetTitle( _popup_msg.title );
            _popup_control.SetContent( string.Format( _popup_msg.content, year, now ) );
            _popup_control.SetButton( PopupButton.Middle, _popup_msg.middle, OnClick );
        }

        protected override void OnClick()
        {
            _school_info.TeachStop();
            Finish();
        }
    }

    public class SecondTeachStartHandler : CommonHandler
    {
        protected CourseControl _course_control;

        public SecondTeachStartHandler( GameObject panel
            , SchoolInfo school
            , IEventManager manager
            , GameObject course_panel )
            : base( panel, school, manager )
        {
            _popup_msg = ConfManager.Instance.PopupMsgs["SecondTeachStart"];
            _course_control = course_panel.GetComponent<CourseControl>();
        }

        /// <summary>
        /// Builds the same student and teacher summary as the first-term popup, but without a
        /// charge. It passes 12 format arguments, starting with the previous year and the current
        /// year.
        /// </summary>
        protected override void OnHandle( EventInfo info )
        {
            int scount, acount;
            int sum = 0;
            int sc = 0;
            int ac = 0;
            foreach( int grade in ConfManager.Instance.StudentGrades.Keys )
            {
                // Here the grade key is passed to CalcCount unchanged.
                sum += CalcCount( grade, out scount, out acount );
                sc += scount;
                ac += acount;
            }
            int ttc = _school_info.TeacherInfo.TotalCount;
            int tsc = _school_info.TeacherInfo.LevelCount( ConfManager.Instance.SchoolParams["TeacherSLevel"] );
            int tac = _school_info.TeacherInfo.LevelCount( ConfManager.Instance.SchoolParams["TeacherALevel"] );
            int now = _school_info.TimeManager.CurrentYear;
            int year = now - 1;
            _popup_control.SetTitle( _popup_msg.title );
            _popup_control.SetContent( string.Format( _popup_msg.content, year, now
                , sum, ttc
                , ConfManager.Instance.StudentLevels[ConfManager.Instance.SchoolParams["StudentSLevel"]].name, sc
                , ConfManager.Instance.StudentLevels[ConfManager.Instance.SchoolParams["StudentALevel"]].name, ac
                , ConfManager.Instance.TeacherLevels[ConfManager.Instance.SchoolParams["TeacherSLevel"]].name, tsc
                , ConfManager.Instance.TeacherLevels[ConfManager.Instance.SchoolParams["TeacherALevel"]].name, tac
                ) );
            _popup_control.SetButton( PopupButton.Middle, _popup_msg.middle, () => { Callback( 0 ); } );
        }

        /// <summary>
        /// Increments before checking, so Callback(0) first tests grade 1. Each existing grade from
        /// 1 upward gets its course panel. The first missing grade calls TeachStart(false) and
        /// finishes, with no change to money.
        /// </summary>
        protected virtual void Callback( int grade )
        {
            grade++;
            if( _school_info.StudentInfo.GetGradeInfo( grade, false ) != null )
            {
                _course_control.Show( grade, () => { Callback( grade ); } );
            }
            else
            {
                _school_info.TeachStart( false );
                Finish();
            }
        }

        /// <summary>
        /// Unlike CalcCharge, this returns the grade's TotalCount rather than a sum over the
        /// charge_ratios levels. A missing grade returns zeros.
        /// </summary>
        private int CalcCount( int grade, out int scount, out int acount )
        {
            scount = 0;
            acount = 0;
            GradeInfo info = _school_info.StudentInfo.GetGradeInfo( grade, false );
            if( info == null )
            {
                return 0;
            }
            scount = info.GetLevelCount( ConfManager.Instance.SchoolParams["StudentSLevel"] );
            acount = info.GetLevelCount( ConfManager.Instance.SchoolParams["StudentALevel"] );
            return info.TotalCount;
        }
    }

    public class SecondTeachStopHandler : CommonHandler
    {
        public SecondTeachStopHandler( GameObject panel
            , SchoolInfo school
            , IEventManager manager )
            : base( panel, school, manager )
        {
            _popup_msg = ConfManager.Instance.PopupMsgs["SecondTeachStop"];
        }

        protected override void OnHandle( EventInfo info )
        {
            int now = _school_info.TimeManager.CurrentYear;
            int year = now - 1;
            _popup_control.SetTitle( _popup_msg.title );
            _popup_control.SetContent( string.Format( _popup_msg.content, year, now ) );
            _popup_control.SetButton( PopupButton.Middle, _popup_msg.middle, OnClick );
        }

        protected override void OnClick()
        {
            _school_info.TeachStop();
            Finish();
        }
    }
}
