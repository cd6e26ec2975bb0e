/*
 * Runs a delegate on the dispatcher thread that owns an object and waits for it from another
 * thread. The dispatcher comes from a DependencyObject, or from the current Deployment for any
 * other object. When no dispatcher is found or the caller already has access, the delegate runs
 * directly. Otherwise a DelegateExecution is queued with BeginInvoke, and the caller waits on its
 * started flag with a timeout and then on its completed flag without one. The two flags and a lock
 * shared between Start and Stop settle whether a call that timed out may still run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Automation;
using System.Windows.Threading;

namespace FensaRex.TestComplete.AgAgent.Core
{
    public class SyncAgent
    {
        /// <summary>
        /// Separates a timeout from a call that ran and returned null, since Retval is null in both
        /// cases.
        /// </summary>
        internal class SyncInvokeResult
        {
            private bool timeouted;
            private object retval;

            internal static SyncInvokeResult CreateTimeouted()
            {
                SyncInvokeResult syncInvokeResult = new SyncInvokeResult()
                {
                    timeouted = true,
                    retval = null
                };
                return syncInvokeResult;
            }

            internal static SyncInvokeResult CreateNonTimeouted(object retval)
            {
                SyncInvokeResult syncInvokeResult = new SyncInvokeResult()
                {
                    timeouted = false,
                    retval = retval
                };
                return syncInvokeResult;
            }

            internal bool Timeouted
            {
                get { return timeouted; }
            }

            internal object Retval
            {
                get { return retval; }
            }
        }

        private delegate void DoSyncInvokeDelegate(DelegateExecution execution);
        /// <summary>
        /// Cached once and reused as the BeginInvoke target, so each queued call only carries its
        /// DelegateExecution.
        /// </summary>
        private static DoSyncInvokeDelegate doSyncInvoke = new DoSyncInvokeDelegate(DoSyncInvoke);

        /// <summary>
        /// Holds one queued call, its result or exception, and two ManualResetEvents that the
        /// waiting thread watches.
        /// </summary>
        class DelegateExecution
        {
            private Delegate toCall;
            private object[] args;
            private object retval;
            private Exception exception;
            private ManualResetEvent startedFlag;
            private ManualResetEvent completedFlag;

            internal DelegateExecution(Delegate toCall, object[] args)
            {
                this.toCall = toCall;
                this.args = args;
                retval = null;
                exception = null;
                startedFlag = new ManualResetEvent(false);
                completedFlag = new ManualResetEvent(false);
            }

            internal object Retval
            {
                get { return retval; }
            }

            internal Exception Exception
            {
                get { return exception; }
            }

            /// <summary>
            /// Stop takes the same lock, so it waits for a running call to finish; once Stop has
            /// run, a Start still in the queue sees toCall as null and does nothing.
            /// </summary>
            internal void Start()
            {
                lock (this)
                {
                    if (toCall != null)
                    {
                        // startedFlag is set before the call runs, so the waiter stops timing out
                        // as soon as the dispatcher picks up the call, however long the call
                        // takes.
                        startedFlag.Set();
                        exception = null;
                        try
                        {
                            retval = toCall.DynamicInvoke(args);
                        }
                        catch (Exception e)
                        {
                            exception = e;
                        }
                        completedFlag.Set();
                    }
                }
            }

            // Wait until function is started
            //
            // Parameters:
            //    timeout - maximal waiting time in milliseconds
            //
            // Result:
            //    true  - function is started
            //    false - operation timeouted
            //
            internal bool WaitStarted(uint timeout)
            {
                // The cast lets uint.MaxValue become -1, which makes WaitOne wait without limit.
                return startedFlag.WaitOne((int)timeout);
            }

            internal void WaitForCompletion()
            {
                // No timeout applies here: once the call has started, the caller waits as long as
                // the call runs.
                completedFlag.WaitOne();
            }

            internal void Stop()
            {
                lock (this)
                {
                    toCall = null;
                    args = null;
                }
            }

            /// <summary>
            /// Releases both wait handles. Call it only after the call has completed or after Stop,
            /// since Start no longer touches them then.
            /// </summary>
            internal void Close()
            {
                startedFlag.Close();
                completedFlag.Close();
            }
        }

        private static void DoSyncInvoke(DelegateExecution execution)
        {
            execution.Start();
        }

        internal static bool IsSyncObject(Object syncObject)
        {
            return (GetDirectDispatcher(syncObject) != null);
        }

        internal static bool NeedSyncInvoke(Object syncObject)
        {
            Dispatcher dispatcher = GetDispatcher(syncObject);
            return NeedSyncInvokeViaDispatcher(dispatcher);
        }

        internal static Object SyncInvokeSmallTimeout(Object syncObject, Delegate toCall, params object[] args)
        {
            // Uses a fixed timeout of 1000 ms. A timeout gives null, the same value a call that
            // returns null gives.
            SyncInvokeResult syncInvokeResult = SyncInvoke(syncObject, toCall, args, 1000);
            if (syncInvokeResult.Timeouted)
            {
                return null;
            }
            else
            {
                return syncInvokeResult.Retval;
            }
        }

        internal static SyncInvokeResult SyncInvoke(Object syncObject, Delegate toCall, object[] args, uint timeout)
        {
            Dispatcher dispatcher = GetDispatcher(syncObject);
            if (!NeedSyncInvokeViaDispatcher(dispatcher))
            {
                // On the direct path the result is returned as not timed out, and exceptions
                // thrown by DynamicInvoke leave this method unchanged.
                return SyncInvokeResult.CreateNonTimeouted(toCall.DynamicInvoke(args));
            }
            DelegateExecution execution = new DelegateExecution(toCall, args);
            dispatcher.BeginInvoke(doSyncInvoke, new Object[] { execution });
            // Gives up the rest of the time slice so the dispatcher thread can run before the wait
            // begins.
            Thread.Sleep(0);
            if (execution.WaitStarted(timeout))
            {
                execution.WaitForCompletion();
                execution.Close();
                if (execution.Exception != null)
                {
                    // The exception was caught on the dispatcher thread; DynamicInvoke wraps the
                    // delegate's own exception in a TargetInvocationException.
                    throw execution.Exception;
                }
                return SyncInvokeResult.CreateNonTimeouted(execution.Retval);
            }
            // Stop comes before Close so that a Start dequeued later finds nothing to run and
            // never touches the closed handles.
            execution.Stop();
            execution.Close();
            return SyncInvokeResult.CreateTimeouted();
        }

        private static bool NeedSyncInvokeViaDispatcher(Dispatcher dispatcher)
        {
            // True only when a dispatcher exists and the current thread has no access to it.
            return dispatcher != null && !dispatcher.CheckAccess();
        }

        private static Dispatcher GetDirectDispatcher(Object syncObject)
        {
            Dispatcher dispatcher = null;
            if ((syncObject != null) && (syncObject is DependencyObject))
            {
                dispatcher = (syncObject as DependencyObject).Dispatcher;
            }
            return dispatcher;
        }

        private static Dispatcher GetDispatcher(Object syncObject)
        {
            // Objects that are not DependencyObjects, null included, fall back to the deployment's
            // dispatcher.
            Dispatcher dispatcher = GetDirectDispatcher(syncObject);
            if (dispatcher == null)
            {
                dispatcher = GetStaticDispatcher();
            }
            return dispatcher;
        }

        private static Dispatcher GetStaticDispatcher()
        {
            Dispatcher dispatcher = null;
            Deployment deployment = Deployment.Current;
            if (deployment != null)
            {
                dispatcher = deployment.Dispatcher;
            }
            return dispatcher;
        }
    }
}
