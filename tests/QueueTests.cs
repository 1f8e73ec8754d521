/*
 * Checks the client's Queue: values put by one thread come out of a waiting get on another in the
 * order they were put. A get that does not wait gives null when nothing is queued, including after
 * clear.
 */
using System.Collections.Generic;
using System.Threading;
using Xunit;

namespace browserClient
{
    public class QueueTests
    {
        [Fact]
        public void getWaitsForWhatAnotherThreadPutsInOrder()
        {
            Queue queue = new Queue(0);
            List<object> taken = new List<object>();
            Thread consumer = new Thread(() =>
            {
                // The consumer starts first and blocks in get(true) until values arrive. Join with
                // a 10 s limit fails the test instead of hanging it if a value never comes.
                for (int i = 0; i < 100; i++)
                    taken.Add(queue.get(true));
            });
            consumer.Start();
            for (int i = 0; i < 100; i++)
                queue.put(i);
            Assert.True(consumer.Join(10000));
            for (int i = 0; i < 100; i++)
                Assert.Equal(i, taken[i]);
            Assert.True(queue.isEmpty());
        }

        [Fact]
        public void getWithoutWaitOnEmptyQueueGivesNull()
        {
            Queue queue = new Queue(0);
            Assert.Null(queue.get(false));
            queue.put("a");
            queue.put("b");
            queue.clear();
            Assert.True(queue.isEmpty());
            Assert.Null(queue.get(false));
        }
    }
}
