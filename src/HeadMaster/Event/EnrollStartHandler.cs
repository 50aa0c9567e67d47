/*
 * Shows the enrollment-start popup and, on click, opens the enrollment panel. The school's student
 * and enrollment data are updated, and the event finished, only when that panel calls back.
 */
using UnityEngine;
using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
	public class EnrollStartHandler : CommonHandler
	{
		protected EnrollControl _enroll_control;
		public EnrollStartHandler( GameObject panel, SchoolInfo school, IEventManager manager, GameObject enroll_panel )
			: base( panel, school, manager )
		{
			_popup_msg = ConfManager.Instance.PopupMsgs["EnrollStart"];
			_enroll_control = enroll_panel.GetComponent<EnrollControl>();
		}
		
		protected override void OnClick()
		{
			_enroll_control.Show( Callback );
		}
		
		protected virtual void Callback()
		{
			// This runs from the enrollment panel's callback, so the event stays open while that
			// panel is shown.
			_school_info.StudentInfo.EnterEnroll();
			_school_info.EnrollInfo.EnrollStat();
			Finish();
		}
	}
}
