using UnityEngine;
using Xunit;

public class TimeTests
{
    // A day passes per DayLength seconds of frames, only while the stage is in Work.
    [Fact]
    public void CalendarRollsMonthsAndYears()
    {
        var holder = new GameObject("Stage");
        holder.SetActive(false);
        var stage = holder.AddComponent<StageManager>();
        Application.targetFrameRate = 1;
        var time = new TimeManager(stage, 1);

        time.Init(1, 2, 28);
        time.Work();
        Assert.Equal(28, time.CurrentDay);

        stage.State = StageState.Work;
        time.Work();
        Assert.Equal(10301, time.EncodeTime());

        time.Init(1, 12, 31);
        time.Work();
        Assert.Equal(20101, time.EncodeTime());
    }
}
