using System;
using System.Collections.Generic;
using System.Threading;
using Jackpot;
using Jackpot.Social.GameService;
using Penguin.Loader;
using UnityEngine;
using Xunit;

namespace Penguin.Tests
{
    [Collection("Engine")]
    public class JackpotTests
    {
        public JackpotTests()
        {
            EngineHost.Reset();
        }

        [Fact]
        public void MemoryGivesDefaultsForMissingKeysAndTryGetChecksTheType()
        {
            IMemory memory = new Memory();
            memory.Set("n", 3);
            memory.Set<object>("nothing", null);
            Assert.Equal(3, memory.Get<int>("n"));
            Assert.Equal(-1, memory.Get("missing", -1));
            Assert.True(memory.Contains("nothing"));
            string text;
            Assert.False(memory.TryGet("n", out text));
            int number;
            Assert.True(memory.TryGet("n", out number));
            memory.RemoveAll();
            Assert.False(memory.ContainsKey("n"));
        }

        [Fact]
        public void SchedulerRunsOnTheFollowingFramesAndStopsWhenFinished()
        {
            var calls = new List<string>();
            Scheduler.DelayFrame(() => calls.Add("frame"));
            Scheduler.DelayFrame(2, () => calls.Add("frame2"));
            var finished = Scheduler.DelaySeconds(0.01f, () => calls.Add("finished"));
            var seconds = Scheduler.DelaySeconds(0.1f, () => calls.Add("seconds"));
            finished.Finish();
            Assert.Empty(calls);

            EngineHost.RunFrame();
            Assert.Equal(new[] { "frame" }, calls);
            EngineHost.RunFrame();
            Assert.Equal(new[] { "frame", "frame2" }, calls);

            seconds.Pause();
            RunFrames(10);
            Assert.Equal(SchedulerState.Pause, seconds.State);
            seconds.Resume();
            RunFrames(4);
            Assert.DoesNotContain("seconds", calls);
            RunFrames(2);
            Assert.Contains("seconds", calls);
            Assert.Equal(SchedulerState.Done, seconds.State);
            Assert.DoesNotContain("finished", calls);
        }

        [Fact]
        public void ScheduleRepeatsUntilFinished()
        {
            var count = 0;
            var repeating = Scheduler.Schedule(0.05f, () => count++);
            RunFrames(31);
            Assert.Equal(10, count);
            repeating.Finish();
            RunFrames(10);
            Assert.Equal(10, count);
        }

        [Fact]
        public void GameServiceSignInNeverSucceedsAndAchievementReportsFailWithoutIt()
        {
            PlatformGameService.Instance.Initialize(null, null, true, false);
            GameServiceError error = null;
            var signedIn = false;
            PlatformGameService.Instance.Authenticate(() => signedIn = true, e => error = e);
            Assert.False(signedIn);
            Assert.True(error.IsFailedAuthentication);
            Assert.False(PlatformGameService.Instance.IsSignedIn());

            GameServiceError reportError = null;
            ReportAchievementContext.CreateUnlockContext("a1").OnFailureReport(e => reportError = e).Execute();
            Assert.True(reportError.IsFailedReportAchievement);
        }

        [Fact]
        public void SubthreadWorkComesBackToTheMainThreadOnALaterFrame()
        {
            Subthread.Clean();
            var mainThread = Thread.CurrentThread.ManagedThreadId;
            var workedOn = 0;
            var doneOn = 0;
            Exception error = null;
            Subthread.Run(() =>
            {
                workedOn = Thread.CurrentThread.ManagedThreadId;
                return () => doneOn = Thread.CurrentThread.ManagedThreadId;
            }, e => error = e);
            Subthread.Run(() => { throw new InvalidOperationException("broken"); }, e => error = e, "reading the pack");
            Assert.Equal(0, workedOn);

            for (var i = 0; i < 200 && (doneOn == 0 || error == null); i++)
            {
                EngineHost.RunFrame();
                Thread.Sleep(2);
            }
            Assert.NotEqual(mainThread, workedOn);
            Assert.Equal(mainThread, doneOn);
            Assert.Equal("reading the pack", error.Message);
            Assert.IsType<InvalidOperationException>(error.InnerException);
        }

        private static void RunFrames(int count)
        {
            for (var i = 0; i < count; i++)
            {
                EngineHost.RunFrame();
            }
        }
    }
}
