/*
 * Drives TaskQueue with real worker threads and polls up to ten seconds for state changes. The
 * first test checks that each item receives the queue's context object, runs off the test thread
 * and is counted as completed, and that idle workers go away. The second checks retries under the
 * per-item maxErrorCount, and that every failed attempt counts toward the queue's error total.
 */
using System;
using System.Threading;
using WMMediaPlayer.Util;
using Xunit;

namespace WMMediaPlayer.Tests.Player
{
    public class TaskQueueTests
    {
        /// <summary>
        /// SpinUntil returns false on timeout, so a hang becomes a failed assert instead of a stuck
        /// test.
        /// </summary>
        private static void WaitFor(Func<bool> done) => Assert.True(SpinWait.SpinUntil(done, 10000));

        [Fact]
        public void RunsEachItemOnAWorkerWithTheContext()
        {
            // With MinThreadCount 0, workers may exit once the queue is idle; the test waits for
            // that at the end.
            using (var queue = new TaskQueue("ctx") { MaxThreadCount = 2, MinThreadCount = 0 })
            {
                int testThread = Thread.CurrentThread.ManagedThreadId, ran = 0, onTestThread = 0;
                TaskAction action = p =>
                {
                    Assert.Equal("ctx", p);
                    if (Thread.CurrentThread.ManagedThreadId == testThread) onTestThread++;
                    Interlocked.Increment(ref ran);
                };
                var items = new[] { queue.Add(action), queue.Add(action), queue.Add(action) };

                WaitFor(() => Array.TrueForAll(items, t => t.State == TaskState.Completed));
                Assert.Equal(3, ran);
                // Zero shows that Add never ran an item inline on the caller's thread.
                Assert.Equal(0, onTestThread);
                Assert.Equal(3, queue.CompletedTaskCount);
                WaitFor(() => queue.CurrentThreadCount == 0);
            }
        }

        [Fact]
        public void RetriesAFailingItemUpToMaxErrorCount()
        {
            // 单个工作线程，三项依次执行
            using (var queue = new TaskQueue { MaxThreadCount = 1 })
            {
                int runs = 0, flakyRuns = 0;
                // The test expects three runs of this item and a CurrentErrorCount of 2 before it
                // ends in Error.
                var failing = queue.Add(p => { runs++; throw new InvalidOperationException("boom"); }, maxErrorCount: 2);
                var flaky = queue.Add(p => { if (++flakyRuns == 1) throw new Exception(); }, maxErrorCount: 1);
                var once = queue.Add(p => throw new Exception());

                // Once is queued last and there is a single worker, so when it reaches Error the
                // two earlier items have finished.
                WaitFor(() => once.State == TaskState.Error);
                Assert.Equal(TaskState.Completed, flaky.State);
                Assert.Equal(3, runs);
                Assert.Equal(TaskState.Error, failing.State);
                Assert.Equal(2, failing.CurrentErrorCount);
                Assert.Equal("boom", failing.Exception.Message);
                // A successful retry leaves Exception null.
                Assert.Null(flaky.Exception);
                // Five is 3 failed runs of failing, plus 1 of flaky, plus 1 of once.
                Assert.Equal(5, queue.ErrorTaskCount);
            }
        }
    }
}
