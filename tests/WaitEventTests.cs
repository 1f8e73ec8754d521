/*
 * Checks WaitEvent's signal semantics: a signal given before any wait stays pending, and repeated
 * signals merge into one. A wait consumes it, clear drops it, and interrupt with no waiter leaves
 * nothing pending. startWait returns whether a signal arrived within its timeout.
 */
using System.Threading;
using Xunit;

namespace browserClient
{
    public class WaitEventTests
    {
        [Fact]
        public void signalBeforeWaitIsTakenOnceWithoutBlocking()
        {
            WaitEvent evt = new WaitEvent();
            evt.signal();
            evt.signal();
            Assert.True(evt.startWait(0));
            // the two signals were merged into one, which the first wait consumed
            Assert.False(evt.startWait(50));
        }

        [Fact]
        public void signalFromAnotherThreadWakesTheWaiter()
        {
            WaitEvent evt = new WaitEvent();
            Thread signaller = new Thread(() => { Thread.Sleep(100); evt.signal(); });
            signaller.Start();
            // The large timeout only bounds the wait; the signal from the other thread ends it
            // early with true.
            Assert.True(evt.startWait(10000));
            signaller.Join();
        }

        [Fact]
        public void clearDropsAPendingSignal()
        {
            WaitEvent evt = new WaitEvent();
            evt.signal();
            evt.clear();
            Assert.False(evt.startWait(50));
        }

        [Fact]
        public void interruptWithNoWaiterLeavesNoSignal()
        {
            WaitEvent evt = new WaitEvent();
            evt.interrupt();
            Assert.False(evt.startWait(50));
        }
    }
}
