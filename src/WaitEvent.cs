/*
 * Implements an auto-resetting event on the object's own monitor: signal() sets a flag and wakes
 * one waiter, and startWait() consumes that flag. startWait() returns true if it got the flag, or
 * false after a timeout or a thread interruption. waitCount counts threads inside startWait, so
 * interrupt() signals only while someone is waiting.
 */
using System;
using System.Threading;

namespace browserClient
{
    sealed class WaitEvent
    {
        private bool free_ = false;
        private int waitCount = 0;

        public bool startWait(long timeout)
        {
            lock(this) 
            {
                bool ret = true;
                waitCount++;
                if(!free_) 
                {
                    try 
                    {
                        try 
                        {
                            // A negative timeout waits without limit; zero or more is taken as
                            // milliseconds.
                            if(timeout < 0) 
                            {
                                Monitor.Wait(this);
                            }
                            else 
                            {
                                Monitor.Wait(this, TimeSpan.FromMilliseconds(timeout));
                            }
                            // After a timeout free_ is still false, so ret reports whether a
                            // signal arrived, and resetting it lets each signal release only one
                            // wait.
                            ret = free_;
                            free_ = false;
                        }
                        catch(ThreadInterruptedException)
                        {
                            ret = false;
                        }
                    }
                    finally 
                    {
                        waitCount--;
                    }
                }
                else 
                {
                    // A signal sent before anyone waited is consumed here without blocking.
                    free_ = false;
                    waitCount--;
                }
                return ret;
            }
        }

        public void signal()
        {
            lock(this)
            {
                if(!free_) 
                {
                    free_ = true;
                    Monitor.Pulse(this);
                }
            }
        }

        public void interrupt()
        {
            lock(this)
            {
                if(waitCount > 0) 
                {
                    signal();
                }
            }
        }

        public void clear()
        {
            lock(this)
            {
                free_ = false;
            }
        }
    }
}
