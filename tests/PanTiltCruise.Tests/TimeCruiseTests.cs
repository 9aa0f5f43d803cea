/*
 * Drives TimeCruise only through ICruiseAnalyzeScript, records every ScriptCallFucntion call with
 * a timestamp, and asserts on call order, arguments and timing. Each test builds its script with
 * Script, then Run starts it, waits and stops it before returning a snapshot of the recorded
 * calls. The calls list and clock are fields, so calls from every script made in one test land in
 * the same list.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using IScript;
using Xunit;

namespace PanTiltCruise.Tests
{
    public class TimeCruiseTests
    {
        /// <summary>
        /// Each entry holds the callback name, its arguments and milliseconds elapsed on clock, so
        /// tests can compare gaps between calls.
        /// </summary>
        private readonly List<(string Name, object[] Args, long Ms)> calls = new List<(string, object[], long)>();
        private readonly Stopwatch clock = Stopwatch.StartNew();

        private ICruiseAnalyzeScript Script(bool cruising, bool analyzing)
        {
            ICruiseAnalyzeScript script = new TimeCruise { IsCruising = cruising, IsAnalyzing = analyzing };
            script.ScriptCallFucntion = (name, args) => { lock (calls) calls.Add((name, args, clock.ElapsedMilliseconds)); };
            return script;
        }

        private List<(string Name, object[] Args, long Ms)> Run(ICruiseAnalyzeScript script, int ms)
        {
            script.Start();
            Thread.Sleep(ms);
            script.Stop();
            // Copies under the lock so callbacks arriving after Stop cannot change the list a test
            // is asserting on.
            lock (calls) return calls.ToList();
        }

        [Fact]
        public void CruisePansRightThenStopsAboutTwoSecondsLater()
        {
            var got = Run(Script(true, false), 3000);
            Assert.Equal("PanRight", got[0].Name);
            Assert.Equal(new object[] { (byte)3 }, got[0].Args);
            Assert.Equal("PTZStop", got[1].Name);
            // The stop must follow the pan by 1500 to 2500 ms, e.g. PanRight at 10 ms and PTZStop
            // at 2010 ms passes.
            Assert.InRange(got[1].Ms - got[0].Ms, 1500, 2500);
        }

        [Fact]
        public void AnalyzeAsksHorizonThenVerticalThenAnalyzes()
        {
            var got = Run(Script(false, true), 3000);
            Assert.Equal(new[] { "AsyncGetHorizon", "AsyncGetVertical", "AnalyzeStrategy" }, got.Select(c => c.Name).Take(3));
        }

        [Fact]
        public void StartRunsOneLoopAndStopEndsIt()
        {
            var script = Script(true, false);
            script.Start();
            Assert.True(script.IsStarted);
            // Run calls Start a second time; expecting exactly two calls means a repeat Start must
            // not begin another loop.
            var got = Run(script, 500);
            Assert.False(script.IsStarted);
            Assert.Equal(new[] { "PanRight", "PTZStop" }, got.Select(c => c.Name));

            var idle = Script(false, false);
            idle.Start();
            Thread.Sleep(500);
            // With neither cruising nor analyzing enabled, the loop is expected to end on its own
            // within 500 ms.
            Assert.False(idle.IsStarted);
        }

        [Fact]
        public void SettingsAreSetAndReadByName()
        {
            var script = Script(false, false);
            Assert.True(script.SetValue("IsCruising", true));
            Assert.Equal(true, script.GetValue("IsCruising"));
            Assert.False(script.SetValue("NoSuchSetting", true));
            Assert.Null(script.GetValue("NoSuchSetting"));
        }

        [Fact]
        public void LoopRunsWithNoCallbackSet()
        {
            // No callback is assigned, so the loop must survive 2.5 s of calls into an unset
            // ScriptCallFucntion.
            ICruiseAnalyzeScript script = new TimeCruise { IsCruising = true, IsAnalyzing = true };
            script.Start();
            Thread.Sleep(2500);
            Assert.True(script.IsStarted);
            script.Stop();
        }
    }
}
