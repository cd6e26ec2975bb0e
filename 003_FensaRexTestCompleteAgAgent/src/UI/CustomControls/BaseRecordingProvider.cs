/*
 * Base class that binds one control to an event source so that recording events can be created and
 * sent for it. InitializeRecordingProvider asks the virtual AcceptControl whether to take the
 * control, stores the control, source, moniker and hook key, then calls the virtual
 * AttachToControlEvents. DisposeRecordingProvider undoes this through DetachFromControlEvents.
 * Between those two calls a subclass builds events with CreateEvent, fills them and hands them to
 * RecordEvent, which forwards them with the stored moniker and key and then disposes them. The
 * isControlAccepted flag decides whether disposal calls the detach hook.
 */
using System.Windows.Threading;
using FensaRex.TestComplete.AgAgent.Core;

namespace FensaRex.TestComplete.AgAgent.UI.CustomControls
{
    public class BaseRecordingProvider
    {
        private object control;
        private string controlObjectMoniker;
        private string controlHookObjectKey;
        private IEventSourceAgent eventSource;
        /// <summary>
        /// True from the start of initialization until disposal, and false whenever the control was
        /// rejected or attaching threw.
        /// </summary>
        private bool isControlAccepted;

        internal bool InitializeRecordingProvider(object control, string controlObjectMoniker, string controlHookObjectKey, IEventSourceAgent eventSource)
        {
            // Set before attaching so that, if AttachToControlEvents throws, the cleanup in the
            // catch still runs DetachFromControlEvents on a partly attached control.
            isControlAccepted = true;
            if (AcceptControl(control))
            {
                try
                {

                    this.control = control;
                    this.eventSource = eventSource;
                    this.controlObjectMoniker = controlObjectMoniker;
                    this.controlHookObjectKey = controlHookObjectKey;
                    AttachToControlEvents(control);
                    return true;
                }
                catch
                {
                    this.DisposeRecordingProvider();
                    isControlAccepted = false;
                    return false;
                }
            }
            else
            {
                // Cleared before disposal so a rejected control never reaches
                // DetachFromControlEvents.
                isControlAccepted = false;
                this.DisposeRecordingProvider();
                return false;
            }
        }

        internal void DisposeRecordingProvider()
        {
            if (isControlAccepted)
            {
                try
                {
                    // Exceptions from the detach hook are swallowed so the references below are
                    // still cleared.
                    DetachFromControlEvents();
                }
                catch
                {
                }
                isControlAccepted = false;
            }
            eventSource = null;
            control = null;
        }

        /// <summary>
        /// Valid only between successful initialization and disposal; afterwards eventSource is
        /// null and this call throws NullReferenceException.
        /// </summary>
        protected IRecordingEvent CreateEvent(System.Guid EventType)
        {
            return eventSource.CreateRecordingEvent(EventType);
        }

        protected bool RecordEvent(IRecordingEvent recordingEvent)
        {
            if (recordingEvent == null)
                return false;
            if (eventSource == null)
                return false;
            // Only events implementing IRecordingEventInternal can be checked and disposed, so
            // other implementations are refused.
            if (!(recordingEvent is IRecordingEventInternal))
                return false;
            if (!(recordingEvent as IRecordingEventInternal).CanBeRecorded())
                return false;

            bool result = eventSource.ProcessRecordingEvent(recordingEvent, controlObjectMoniker, controlHookObjectKey);

            // For RecordingEvent, disposal nulls its id, so passing the same event again returns
            // false at the CanBeRecorded check.
            DisposeEvent(recordingEvent);

            return result;
        }

        private void DisposeEvent(IRecordingEvent recordingEvent)
        {
            if (recordingEvent is IRecordingEventInternal)
                (recordingEvent as IRecordingEventInternal).DisposeRecordingEvent();
        }

        virtual protected bool AcceptControl(object control)
        {
            return true;
        }

        virtual protected void AttachToControlEvents(object control)
        {
        }

        virtual protected void DetachFromControlEvents()
        {
        }
    }
}
