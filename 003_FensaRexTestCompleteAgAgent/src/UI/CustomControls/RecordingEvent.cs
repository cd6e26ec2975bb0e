/*
 * Recording event handed to custom-control code: each typed SetData method forwards its value,
 * boxed, together with the event id to the owning agent. The id doubles as a liveness flag. While
 * it is set, data is passed on and CanBeRecorded is true; DisposeRecordingEvent clears the id and
 * the agent, after which every setter does nothing.
 */
using System;
using System.Windows.Browser;
using FensaRex.TestComplete.AgAgent.Core;

namespace FensaRex.TestComplete.AgAgent.UI.CustomControls
{
    /// <summary>
    /// ScriptableType exposes the public methods to browser script through the Silverlight HTML
    /// bridge.
    /// </summary>
    [ScriptableType]
    public class RecordingEvent : IRecordingEvent, IRecordingEventInternal
    {
        private string eventId;
        private IRecordingEventAgent agent;

        internal RecordingEvent(string eventId, IRecordingEventAgent agent)
        {
            this.eventId = eventId;
            this.agent = agent;
        }

        #region IRecordingEvent implementation
        public void SetDataBoolean(Guid dataType, bool data)
        {
            SetData(dataType, data);
        }

        public void SetDataInt32(Guid dataType, int data)
        {
            SetData(dataType, data);
        }

        public void SetDataUInt32(Guid dataType, uint data)
        {
            SetData(dataType, data);
        }

        public void SetDataSingle(Guid dataType, float data)
        {
            SetData(dataType, data);
        }

        public void SetDataDouble(Guid dataType, double data)
        {
            SetData(dataType, data);
        }

        public void SetDataString(Guid dataType, string data)
        {
            SetData(dataType, data);
        }
        #endregion

        #region IRecordingEventInternal implementation
        public string GetEventId()
        {
            return eventId;
        }

        public bool CanBeRecorded()
        {
            // A null id, whether passed to the constructor or left by disposal, makes
            // BaseRecordingProvider.RecordEvent refuse the event.
            return eventId != null;
        }

        public void DisposeRecordingEvent()
        {
            this.eventId = null;
            this.agent = null;
        }
        #endregion

        #region Internals
        private void SetData(System.Guid dataType, object data)
        {
            // Checking the id first keeps calls made after disposal from dereferencing the cleared
            // agent.
            if (eventId != null)
                this.agent.SetRecordingEventData(eventId, dataType, data);
        }
        #endregion
    }
}
