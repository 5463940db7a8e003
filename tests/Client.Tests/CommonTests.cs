/*
 * Tests the shared helpers of the Common namespace against the engine frame loop: singleton
 * lifetime, one-shot timers, queued step systems and the clock attached to a step. Engine time
 * moves only when RunFrame is called, so every timer and clock advances by exactly the deltas each
 * test passes. The Engine collection keeps these tests from running in parallel with the other
 * classes that drive the same static loop.
 */
using System.Collections.Generic;
using System.IO;
using Common;
using Common.CommonHelper;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    [Collection("Engine")]
    public class CommonTests
    {
        /// <summary>
        /// Counts calls to each lifecycle hook. The counters are never cleared, so the exact counts
        /// asserted below hold only while one test uses Counted.
        /// </summary>
        class Counted : Singleton<Counted>
        {
            /// <summary>
            /// The counters are static so they outlive an instance, which lets one test compare
            /// counts across the destroyed instance and the new one.
            /// </summary>
            public static int initialized, uninitialized, reset;
            public override void Initialize() { initialized++; }
            public override void Uninitialize() { uninitialized++; }
            protected override void OnReset() { reset++; }
        }

        /// <summary>
        /// Used only as the key type of the QueueDataSystem in QueuedStepsRunInOrderAsFramesPass.
        /// </summary>
        enum Stage { First, Second }

        public CommonTests()
        {
            // Each test starts from a reset loop and a folder named by GetRandomFileName, so files
            // written by one test are never seen by another.
            EngineLoop.Reset();
            string folder = Path.Combine(Path.GetTempPath(), "common-tests-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            EngineLoop.DataFolder = folder;
            EngineLoop.ResourcesFolder = folder;
        }

        [Fact]
        public void SingletonIsCreatedOnFirstUseAndFreshAfterDestroy()
        {
            // valid is false here only because no earlier test has left a Counted alive.
            Assert.False(Singleton<Counted>.valid);
            Counted first = Singleton<Counted>.Instance;
            Assert.Same(first, Singleton<Counted>.Instance);
            // Instance only makes it (its owner initializes it); Create initializes it, once.
            Assert.Equal(0, Counted.initialized);
            // Create hands back the object Instance already made, and the second Create adds no
            // second Initialize.
            Assert.Same(first, Singleton<Counted>.Create());
            Singleton<Counted>.Create();
            Assert.Equal(1, Counted.initialized);

            Singleton<Counted>.Reset();
            Assert.Equal(1, Counted.reset);

            // The second Destroy does nothing more: uninitialized stays at 1.
            Singleton<Counted>.Destroy();
            Singleton<Counted>.Destroy();
            Assert.Equal(1, Counted.uninitialized);
            Assert.False(Singleton<Counted>.valid);
            // After Destroy a fresh object is made and initialized, which brings the count to 2.
            Assert.NotSame(first, Singleton<Counted>.Create());
            Assert.Equal(2, Counted.initialized);
            // Destroyed again so the singleton is left invalid when the test ends.
            Singleton<Counted>.Destroy();
        }

        [Fact]
        public void TimerFiresInTheFrameItsTimeHasPassed()
        {
            int fired = 0;
            // Traced: two 0.2 s frames make 0.4 s, short of 0.5, so nothing fires and the timer is
            // still registered; the third frame reaches 0.6 s, so it fires once and is removed;
            // the later 1 s frame shows it never fires again.
            int id = TimerUtil.SetTimeOut(0.5f, () => fired++);
            EngineLoop.RunFrame(0.2f);
            EngineLoop.RunFrame(0.2f);
            Assert.Equal(0, fired);
            Assert.True(TimerUtil.HasTimer(id));
            EngineLoop.RunFrame(0.2f);
            Assert.Equal(1, fired);
            Assert.False(TimerUtil.HasTimer(id));
            EngineLoop.RunFrame(1f);
            Assert.Equal(1, fired);
        }

        [Fact]
        public void QueuedStepsRunInOrderAsFramesPass()
        {
            var log = new List<string>();
            bool ready = false;
            var steps = new QueueDelegateSystem();
            steps.AddFuncToLoop(() => log.Add("a"));
            // No clock, and a condition. Step "b" runs its action, then holds the queue until
            // ready is true, so "c" waits.
            steps.AddFuncToLoop(() => log.Add("b"), null, () => ready);
            steps.AddFuncToLoop(() => log.Add("c"));
            var queues = new QueueDataSystem<Stage, QueueDelegateSystem>();
            queues.PushQueue(Stage.First, steps);
            // TickCurrentQueue drives only the queue chosen here.
            queues.ChangeTickQueue(Stage.First);

            // Five ticks log "a" and "b" only: "b" logs once and is not repeated while it waits.
            for (int i = 0; i < 5; i++) queues.TickCurrentQueue();
            Assert.Equal(new[] { "a", "b" }, log);

            ready = true;
            for (int i = 0; i < 5; i++) queues.TickCurrentQueue();
            Assert.Equal(new[] { "a", "b", "c" }, log);
        }

        [Fact]
        public void StepClockMovesOnWhenItsTimeIsOver()
        {
            var log = new List<string>();
            var steps = new QueueDelegateSystem();
            // The step's condition never comes true, so only the clock can end it. DONEXT makes
            // the queue go on to the next step when the one-second clock is over, after its
            // callback logs "alarm".
            steps.AddFuncToLoop(() => log.Add("wait"),
                new QueueDelegateSystem.TimeOveredClock(new Clocks(1f, true, null, () => log.Add("alarm")), QueueDelegateSystem.TimeOverCallBack.DONEXT),
                () => false);
            steps.AddFuncToLoop(() => log.Add("next"));
            // This queue is ticked directly rather than through a QueueDataSystem, so it is
            // started here before Tick.
            steps.BeginTickQueueDelegateSystem();

            // RunFrame moves engine time and Tick moves the steps. After four 0.3 s frames (1.2 s)
            // only "wait" is logged, so the clock's second is not counted from the first frame.
            for (int i = 0; i < 4; i++) { EngineLoop.RunFrame(0.3f); steps.Tick(); }
            Assert.Equal(new[] { "wait" }, log);
            // By six frames (1.8 s) the clock is over: "alarm" runs, then "next" starts.
            for (int i = 0; i < 2; i++) { EngineLoop.RunFrame(0.3f); steps.Tick(); }
            Assert.Equal(new[] { "wait", "alarm", "next" }, log);
        }
    }
}
