/*
 * Plays a new school through its first year and checks that every registered event trigger starts
 * and that no event goes unhandled. The trigger dictionary is read through reflection. Each entry
 * is then re-registered wrapped in Watch, which records its key when started and forwards start,
 * work and stop to the original trigger. Console output is captured while the guide and 365 days
 * run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using HeadMaster.Event;
using Xunit;

public class YearTests
{
    // Notes each start of the trigger it stands before.
    private class Watch : EventTrigger
    {
        private readonly string _name;
        private readonly EventTrigger _inner;
        private readonly HashSet<string> _started;

        public Watch(string name, EventTrigger inner, HashSet<string> started) : base(null, null)
        {
            _name = name;
            _inner = inner;
            _started = started;
        }

        /// <summary>
        /// The name is recorded before the wrapped trigger is started.
        /// </summary>
        protected override void OnStart() { _started.Add(_name); _inner.Start(); }
        protected override void OnWork() { _inner.Work(); }
        protected override void OnStop() { _inner.Stop(); }
        protected override bool OnCheck() { return true; }
    }

    // A new school plays its first school year: every trigger starts, every event finds its handler.
    [Fact]
    public void FirstSchoolYearPlaysThrough()
    {
        Play.Start();
        Play.Create("一中");
        var triggers = (Dictionary<string, EventTrigger>)typeof(EventProducer)
            .GetField("_trigger_dict", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Play.Stage.EventProducer);
        var started = new HashSet<string>();
        // The entries are copied first because registering while looping would change the
        // collection being enumerated.
        foreach (var pair in new List<KeyValuePair<string, EventTrigger>>(triggers))
        {
            Play.Stage.EventProducer.RegisterTrigger(pair.Key, new Watch(pair.Key, pair.Value, started));
        }
        var log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            Play.Guide();
            Play.Days(365);
        }
        finally
        {
            // Restoring in finally keeps a failure from leaving the console redirected for later
            // tests.
            Console.SetOut(console);
        }
        Assert.DoesNotContain("没有找到事件", log.ToString());
        Assert.Equal(new SortedSet<string>(triggers.Keys), new SortedSet<string>(started));
        // Using the encoding checked in TimeTests (year 1, March 1 gives 10301), 20701 is year 2,
        // July 1.
        Assert.Equal(20701, Play.Stage.TimeManager.EncodeTime());
    }
}
