/*
 * Contracts between custom controls and the agent for recording events. The agent creates an event
 * for a Guid event type, the control fills typed data keyed by Guid, and the agent then processes
 * the event with the control's moniker and hook key.
 */
using System;
using System.Windows;

namespace FensaRex.TestComplete.AgAgent.UI.CustomControls
{
    internal interface IEventSourceAgent
    {
        IRecordingEvent CreateRecordingEvent(Guid eventType);

        Boolean ProcessRecordingEvent(IRecordingEvent recordingEvent, String controlObjectMoniker, String controlHookObjectKey);

        Boolean IsRecordingInProgress();
    }

    /// <summary>
    /// The only public interface in the set; it has one typed setter per supported primitive kind.
    /// </summary>
    public interface IRecordingEvent
    {
        void SetDataBoolean(Guid dataType, Boolean data);

        void SetDataInt32(Guid dataType, Int32 data);

        void SetDataUInt32(Guid dataType, UInt32 data);

        void SetDataSingle(Guid dataType, Single data);

        void SetDataDouble(Guid dataType, Double data);

        void SetDataString(Guid dataType, String data);
    }

    internal interface IRecordingEventAgent
    {
        void SetRecordingEventData(String eventId, Guid dataType, Object data);
    }

    /// <summary>
    /// Agent-side view of an event: its id, whether it may be recorded, and its disposal.
    /// </summary>
    internal interface IRecordingEventInternal
    {
        String GetEventId();

        Boolean CanBeRecorded();

        void DisposeRecordingEvent();
    }
}
