using System.Collections.Generic;
using Jackpot;
using Penguin.AsyncRunner;
using UnityEngine;
using Xunit;

namespace Penguin.Tests
{
    [Collection("Engine")]
    public class AsyncRunnerTests
    {
        public AsyncRunnerTests()
        {
            EngineHost.Reset();
        }

        [Fact]
        public void RunnerWaitsForEachCompleterOverEngineFrames()
        {
            var log = new List<string>();
            var runner = new Runner(Chain(log));
            runner.OnCompleted = () => log.Add("done");
            runner.RunTask();
            Assert.Equal(new[] { "now" }, log);

            EngineHost.RunFrame();
            Assert.Equal(new[] { "now" }, log);
            EngineHost.RunFrame();
            Assert.Equal(new[] { "now", "two frames" }, log);
            EngineHost.RunFrame();
            Assert.Equal(new[] { "now", "two frames", "result 7", "done" }, log);
            Assert.True(runner.IsCompleted);
        }

        private static IEnumerator<ICompleter> Chain(List<string> log)
        {
            yield return new Completer(done => { log.Add("now"); done(); });
            yield return null;
            yield return new Completer(done => Scheduler.DelayFrame(2, () => { log.Add("two frames"); done(); }));
            var value = new Completer<int>(done => Scheduler.DelayFrame(() => done(7)));
            yield return value;
            log.Add("result " + value.Result);
        }
    }
}
