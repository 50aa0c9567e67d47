/*
 * Exposes the current year, month and day, and raises separate events when each of them changes.
 */
namespace HeadMaster.Base
{
    public delegate void TimeEvent();

    public interface ITimeManager
    {
        int CurrentYear { get; }
        int CurrentMonth { get; }
        int CurrentDay { get; }

        event TimeEvent OnDayChange;
        event TimeEvent OnMonthChange;
        event TimeEvent OnYearChange;
    }
}
