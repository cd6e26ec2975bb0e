/*
 * Exposes a facade that page script can call, and AgAgentLoader registers one instance of it. It
 * hands out keyed NotifyingAgAgent instances that pass calls and recording events back to a native
 * ScriptObject callback. It builds AgOptionsContext objects whose AgOptions go to the UI tree
 * queries. It boxes and unboxes CLR values through ObjectWrapper so that script can hold them, and
 * because script passes 32-bit integers, 64-bit, pointer-sized and decimal values travel as
 * separate lo, hi, mid and scale parts. The only state shared between calls is the notifyingAgents
 * registry and its key counter, both guarded by locking the dictionary.
 */
using System;
using System.Windows;
using System.Windows.Browser;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Automation;
using System.Windows.Threading;
using System.Windows.Automation.Peers;
using FensaRex.TestComplete.AgAgent.Core.Reflection;
using System.Windows.Automation.Provider;
using System.Runtime.InteropServices;
using FensaRex.TestComplete.AgAgent.UI;
using FensaRex.TestComplete.AgAgent.UI.CustomControls;

namespace FensaRex.TestComplete.AgAgent.Core
{
    [ScriptableType]
    public class AgAgent
    {
        /// <summary>
        /// GetStatus returns the supported code when NativeUIAgent reports support for
        /// GetOpenPopups, and the partial code otherwise.
        /// </summary>
        private const int cAgStatus_RuntimeIsNotSupported = 0;
        private const int cAgStatus_RuntimeIsSupported = 1;
        private const int cAgStatus_RuntimeIsSupportedPartially = 2;
        /// <summary>
        /// Returned unchanged by GetProtocolVersion so the native side can check that it speaks the
        /// same protocol.
        /// </summary>
        private const int cAgProtocol_CurrentVersion = 2;

        /// <summary>
        /// Maps each key handed out by CreateNotifyingAgent to its agent; every read and write
        /// happens inside lock(notifyingAgents).
        /// </summary>
        private Dictionary<int, NotifyingAgAgent> notifyingAgents = new Dictionary<int, NotifyingAgAgent>();
        /// <summary>
        /// Starts at 0 and only grows, so a key freed by DisposeNotifyingAgent is never handed out
        /// again.
        /// </summary>
        private int nextKey = 0;

        /// <summary>
        /// One notification channel per client: it forwards calls to the native ScriptObject by
        /// method name and gates recording events on its own recording flag.
        /// </summary>
        [ScriptableType]
        public class NotifyingAgAgent : IEventSourceAgent, IRecordingEventAgent
        {
            /// <summary>
            /// Set once by the outer agent; a client reads it through GetKey so it can later pass
            /// it to DisposeNotifyingAgent.
            /// </summary>
            private int key = 0;
            /// <summary>
            /// Null until Initialize and again after exit or Dispose; the NativeCallback_* helpers
            /// call Invoke on it directly, so each one throws a NullReferenceException while it is
            /// null.
            /// </summary>
            private ScriptObject nativeCallback = null;
            /// <summary>
            /// Matches CallNativeFunction so that SyncAgent can DynamicInvoke it with a
            /// four-element object array.
            /// </summary>
            private delegate void CallNativeFunctionDelegate(int funcLo, int funcHi, int dataLo, int dataHi);
            private bool isRecordingInProgress = false;

            internal NotifyingAgAgent(int key)
            {
                this.key = key;
            }

            /// <summary>
            /// The callback is stored before the exit handler is subscribed, and the Test round
            /// trip runs last; if Test throws, the exception leaves Initialize with the handler
            /// already attached.
            /// </summary>
            public void Initialize(ScriptObject nativeCallback, int flags)
            {
                this.nativeCallback = nativeCallback;
                Application.Current.Exit += new EventHandler(Application_Exit);
                NativeCallback_Test();
            }

            public int GetKey()
            {
                return key;
            }

            /// <summary>
            /// Unsubscribing with a new delegate instance works because delegate equality compares
            /// target and method, so this removes the handler that Initialize added.
            /// </summary>
            internal void Dispose()
            {
                Application.Current.Exit -= new EventHandler(Application_Exit);
                ClearNativeCallback();
            }

            private void ClearNativeCallback()
            {
                nativeCallback = null;
            }

            /// <summary>
            /// The four ints are forwarded as two lo and hi pairs, unchanged, to the script method
            /// "CallFunction".
            /// </summary>
            private void NativeCallback_CallFunction(int funcLo, int funcHi, int dataLo, int dataHi)
            {
                nativeCallback.Invoke("CallFunction", funcLo, funcHi, dataLo, dataHi);
            }

            private void NativeCallback_OnApplicationExit()
            {
                nativeCallback.Invoke("OnApplicationExit");
            }

            private string NativeCallback_CreateRecordingEvent(string eventType)
            {
                // The cast means the script method must return a string; any other result throws
                // an InvalidCastException, which CreateRecordingEvent swallows.
                return (string)nativeCallback.Invoke("CreateRecordingEvent", eventType);
            }

            private bool NativeCallback_ProcessRecordingEvent(string eventId, string controlObjectMoniker, string controlHookObjectKey)
            {
                return (bool)nativeCallback.Invoke("ProcessRecordingEvent", eventId, controlObjectMoniker, controlHookObjectKey);
            }

            private void NativeCallback_SetRecordingEventData(string eventId, string dataType, object data)
            {
                nativeCallback.Invoke("SetRecordingEventData", eventId, dataType, data);
            }

            private void NativeCallback_Test()
            {
                nativeCallback.Invoke("Test");
            }

            /// <summary>
            /// Returns true only when the unwrapped object is a DependencyObject that has a
            /// dispatcher.
            /// </summary>
            public bool IsSyncObject(ObjectWrapper syncObject)
            {
                return SyncAgent.IsSyncObject(ObjectWrapper.Unwrap(syncObject));
            }

            public bool NeedSyncInvoke(ObjectWrapper syncObject)
            {
                return SyncAgent.NeedSyncInvoke(ObjectWrapper.Unwrap(syncObject));
            }

            private void CallNativeFunction(int funcLo, int funcHi, int dataLo, int dataHi)
            {
                NativeCallback_CallFunction(funcLo, funcHi, dataLo, dataHi);
            }

            /// <summary>
            /// SyncAgent runs CallNativeFunction on the dispatcher thread of syncObject, or of the
            /// deployment, and directly when the caller already has access. The result is false
            /// only when the call did not start within the timeout. An exception thrown by the call
            /// is rethrown here.
            /// </summary>
            public bool SyncInvoke(ObjectWrapper syncObject, int funcLo, int funcHi, int dataLo, int dataHi, int timeout)
            {
                CallNativeFunctionDelegate callNativeFunction = new CallNativeFunctionDelegate(CallNativeFunction);
                SyncAgent.SyncInvokeResult syncInvokeResult = SyncAgent.SyncInvoke(syncObject, callNativeFunction, new object[4] { funcLo, funcHi, dataLo, dataHi }, InteropAgent.GetUInt32FromInt32(timeout));
                return !syncInvokeResult.Timeouted;
            }

            void Application_Exit(object sender, EventArgs e)
            {
                // The callback can already be cleared, so the exit notification is sent at most
                // once.
                if (nativeCallback != null)
                {
                    // Failures of the script callback during shutdown are ignored so that clearing
                    // and unsubscribing still happen.
                    try
                    { 
                        NativeCallback_OnApplicationExit();
                    }
                    catch
                    {
                    }
                    ClearNativeCallback();
                }
                // Dispose also clears the callback, which is harmless when the line above already
                // did.
                Dispose();
            }

            /// <summary>
            /// StartRecording and StopRecording only flip the flag that CreateRecordingEvent and
            /// ProcessRecordingEvent check.
            /// </summary>
            public void StartRecording()
            {
                isRecordingInProgress = true;
            }

            public TypeWrapper FindRecordingProviderType(string assemblyName, string typeName)
            {
                return TypeWrapper.Wrap(AssembliesAgent.FindType(assemblyName, typeName));
            }

            /// <summary>
            /// The provider type needs a public parameterless constructor: otherwise GetConstructor
            /// returns null and the call throws. The new object must derive from
            /// BaseRecordingProvider. Null is returned when InitializeRecordingProvider refuses the
            /// control, and this agent is passed in so the provider can raise events through it.
            /// </summary>
            public ObjectWrapper CreateRecordingProvider(TypeWrapper type, ObjectWrapper control, string controlObjectMoniker, string controlHookObjectKey)
            {
                Type providerType = ObjectWrapper.Unwrap(type) as Type;
                object c = ObjectWrapper.Unwrap(control);

                BaseRecordingProvider provider = providerType.GetConstructor(new Type[0]).Invoke(new object[0]) as BaseRecordingProvider;
                if (!provider.InitializeRecordingProvider(c, controlObjectMoniker, controlHookObjectKey, this))
                {
                    return null;
                }

                return ObjectWrapper.Wrap(provider);
            }

            public void DisposeRecordingProvider(ObjectWrapper recordingProvider)
            {
                (ObjectWrapper.Unwrap(recordingProvider) as BaseRecordingProvider).DisposeRecordingProvider();
            }

            public void StopRecording()
            {
                isRecordingInProgress = false;
            }

            /// <summary>
            /// Null both when no recording is active and when the native side fails. Otherwise the
            /// event id string from the callback is wrapped in a RecordingEvent bound to this
            /// agent.
            /// </summary>
            public IRecordingEvent CreateRecordingEvent(Guid eventType)
            {
                if (!IsRecordingInProgress())
                {
                    return null;
                }

                IRecordingEvent recordingEvent = null;
                try
                {
                    recordingEvent = new RecordingEvent(NativeCallback_CreateRecordingEvent(InteropAgent.GuidToString(eventType)), this);
                }
                catch
                {
                }

                return recordingEvent;
            }

            /// <summary>
            /// Returns false when not recording, when the event does not implement
            /// IRecordingEventInternal (so no event id can be read from it), or when the callback
            /// throws.
            /// </summary>
            public bool ProcessRecordingEvent(IRecordingEvent recordingEvent, string controlObjectMoniker, string controlHookObjectKey)
            {
                if (!IsRecordingInProgress())
                {
                    return false;
                }

                if (!(recordingEvent is IRecordingEventInternal))
                {
                    return false;
                }

                string eventId = (recordingEvent as IRecordingEventInternal).GetEventId();

                bool retval = false;
                try
                {
                    retval = NativeCallback_ProcessRecordingEvent(eventId, controlObjectMoniker, controlHookObjectKey);
                }
                catch
                {
                }
                return retval;
            }

            public bool IsRecordingInProgress()
            {
                return isRecordingInProgress;
            }

            /// <summary>
            /// Unlike the two methods above, this does not check the recording flag; callback
            /// errors are swallowed.
            /// </summary>
            public void SetRecordingEventData(string eventId, Guid dataType, object data)
            {
                try
                {
                    NativeCallback_SetRecordingEventData(eventId, InteropAgent.GuidToString(dataType), data);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Script-side builder for an AgOptions instance, which the tree query methods read through
        /// GetOptions.
        /// </summary>
        [ScriptableType]
        public class AgOptionsContext
        {
            private AgOptions options;

            private const string cAgOption_IncludeAllControls = "IncludeAllControls";
            private const string CAgOption_AllowCorrectHitTest_GetObjectFromPoint = "AllowCorrectHitTest_GetObjectFromPoint";
            private const string CAgOption_AllowCorrectHitTest_CheckPointAccessible = "AllowCorrectHitTest_CheckPointAccessible";

            internal AgOptionsContext()
            {
                options = new AgOptions();
            }

            /// <summary>
            /// Names are matched case-sensitively against the three constants; an unknown name is
            /// ignored without error.
            /// </summary>
            public void SetOptionBool(string name, bool value)
            {
                if (name == cAgOption_IncludeAllControls)
                {
                    options.includeAllControls = value;
                }
                else if (name == CAgOption_AllowCorrectHitTest_GetObjectFromPoint)
                {
                    options.allowCorrectHitTest_GetObjectFromPoint = value;
                }
                else if (name == CAgOption_AllowCorrectHitTest_CheckPointAccessible)
                {
                    options.allowCorrectHitTest_CheckPointAccessible = value;
                }
            }

            public void SetOptionInt32(string name, int value)
            {
                // no known options
            }

            public void SetOptionString(string name, string value)
            {
                // no known options
            }

            internal AgOptions GetOptions()
            {
                return options;
            }
        }

        /// <summary>
        /// Creating the agent, inserting it and advancing the key all happen under one lock, so
        /// concurrent callers get distinct keys: the first call gets 0, the second 1, and after
        /// disposing 0 the next call still gets 2.
        /// </summary>
        public NotifyingAgAgent CreateNotifyingAgent()
        {
            NotifyingAgAgent agent = null;
            lock (notifyingAgents)
            {
                agent = new NotifyingAgAgent(nextKey);
                notifyingAgents.Add(nextKey, agent);
                nextKey++;
            }
            return agent;
        }

        /// <summary>
        /// An unknown key is a no-op because TryGetValue leaves agent null. Dispose runs outside
        /// the lock so the exit unsubscription and callback clearing do not hold the registry.
        /// </summary>
        public void DisposeNotifyingAgent(int key)
        {
            NotifyingAgAgent agent = null;
            lock (notifyingAgents)
            {
                notifyingAgents.TryGetValue(key, out agent);
                notifyingAgents.Remove(key);
            }

            if (agent != null)
            {
                agent.Dispose();
            }
        }

        public AgOptionsContext CreateOptionsContext()
        {
            return new AgOptionsContext();
        }

        public int GetStatus()
        {
            // Every shown path returns either the supported or the partially supported code.
            if (NativeUIAgent.DoesRuntimeSupportsGetOpenPopups())
            {
                return cAgStatus_RuntimeIsSupported;
            }
            return cAgStatus_RuntimeIsSupportedPartially;
        }

        /// <summary>
        /// Returns a fixed version string that the caller compares against the runtime.
        /// </summary>
        public string GetMinimalRuntimeVersion()
        {
            return "4.0.50826";
        }

        public int GetProtocolVersion()
        {
            return cAgProtocol_CurrentVersion;
        }

        public void SendCommand(string name)
        {
        }

        /// <summary>
        /// The Get*Type methods each wrap one fixed CLR type, for example as the element type that
        /// NewArray needs.
        /// </summary>
        public TypeWrapper GetSByteType()
        {
            return TypeWrapper.Wrap(typeof(sbyte));
        }

        public TypeWrapper GetByteType()
        {
            return TypeWrapper.Wrap(typeof(byte));
        }

        public TypeWrapper GetInt16Type()
        {
            return TypeWrapper.Wrap(typeof(Int16));
        }

        public TypeWrapper GetUInt16Type()
        {
            return TypeWrapper.Wrap(typeof(UInt16));
        }

        public TypeWrapper GetInt32Type()
        {
            return TypeWrapper.Wrap(typeof(Int32));
        }

        public TypeWrapper GetUInt32Type()
        {
            return TypeWrapper.Wrap(typeof(UInt32));
        }

        public TypeWrapper GetInt64Type()
        {
            return TypeWrapper.Wrap(typeof(Int64));
        }

        public TypeWrapper GetUInt64Type()
        {
            return TypeWrapper.Wrap(typeof(UInt64));
        }

        public TypeWrapper GetSingleType()
        {
            return TypeWrapper.Wrap(typeof(Single));
        }

        public TypeWrapper GetDoubleType()
        {
            return TypeWrapper.Wrap(typeof(Double));
        }

        public TypeWrapper GetDecimalType()
        {
            return TypeWrapper.Wrap(typeof(Decimal));
        }

        public TypeWrapper GetDBNullType()
        {
            return TypeWrapper.Wrap(typeof(DBNull));
        }

        public TypeWrapper GetStringType()
        {
            return TypeWrapper.Wrap(typeof(String));
        }

        public TypeWrapper GetBooleanType()
        {
            return TypeWrapper.Wrap(typeof(Boolean));
        }

        public TypeWrapper GetDateTimeType()
        {
            return TypeWrapper.Wrap(typeof(DateTime));
        }

        public TypeWrapper GetObjectType()
        {
            return TypeWrapper.Wrap(typeof(Object));
        }

        public TypeWrapper GetArrayType()
        {
            return TypeWrapper.Wrap(typeof(Array));
        }

        public TypeWrapper GetObjectArrayType()
        {
            return TypeWrapper.Wrap(typeof(Object[]));
        }

        /// <summary>
        /// Array.CreateInstance throws when the unwrapped type is null or not a Type, or when size
        /// is negative.
        /// </summary>
        public ArrayWrapper NewArray(TypeWrapper elementType, int size)
        {
            return new ArrayWrapper(ObjectWrapper.Unwrap(elementType) as Type, size);
        }

        /// <summary>
        /// The Box* methods wrap a value that script passes in; the matching Unbox* methods below
        /// turn it back into a script-friendly value.
        /// </summary>
        public ObjectWrapper BoxBoolean(bool value)
        {
            return ObjectWrapper.Wrap(value);
        }

        public ObjectWrapper BoxSByte(sbyte value)
        {
            return ObjectWrapper.Wrap(value);
        }

        public ObjectWrapper BoxByte(byte value)
        {
            return ObjectWrapper.Wrap(value);
        }

        /// <summary>
        /// Takes a uint; Convert.ToChar throws an OverflowException above 65535, and 65 becomes
        /// 'A'.
        /// </summary>
        public ObjectWrapper BoxChar(uint value)
        {
            char valueChar = Convert.ToChar(value);
            return ObjectWrapper.Wrap(valueChar);
        }

        public ObjectWrapper BoxInt16(Int16 value)
        {
            return ObjectWrapper.Wrap(value);
        }

        public ObjectWrapper BoxUInt16(UInt16 value)
        {
            return ObjectWrapper.Wrap(value);
        }

        public ObjectWrapper BoxInt32(Int32 value)
        {
            return ObjectWrapper.Wrap(value);
        }

        /// <summary>
        /// Script passes a signed int, which InteropAgent turns into a UInt32 before boxing.
        /// </summary>
        public ObjectWrapper BoxUInt32(Int32 value)
        {
            UInt32 valueUInt32 = InteropAgent.GetUInt32FromInt32(value);
            return ObjectWrapper.Wrap(valueUInt32);
        }

        /// <summary>
        /// A 64-bit value arrives as two ints: the low half is first turned into an unsigned value
        /// so its top bit is not read as a sign, and the high half keeps the sign.
        /// </summary>
        public ObjectWrapper BoxInt64(Int32 lo, Int32 hi)
        {
            UInt32 lo32 = InteropAgent.GetUInt32FromInt32(lo);
            Int64 value = InteropAgent.Int64FromComponents(lo32, hi);
            return ObjectWrapper.Wrap(value);
        }

        public ObjectWrapper BoxUInt64(Int32 lo, Int32 hi)
        {
            UInt32 lo32 = InteropAgent.GetUInt32FromInt32(lo);
            UInt32 hi32 = InteropAgent.GetUInt32FromInt32(hi);
            UInt64 value = InteropAgent.UInt64FromComponents(lo32, hi32);
            return ObjectWrapper.Wrap(value);
        }

        /// <summary>
        /// Built through Int64; new IntPtr(long) throws an OverflowException in a 32-bit process
        /// when the value does not fit in an int.
        /// </summary>
        public ObjectWrapper BoxIntPtr(Int32 lo, Int32 hi)
        {
            UInt32 lo32 = InteropAgent.GetUInt32FromInt32(lo);
            Int64 valueInt64 = InteropAgent.Int64FromComponents(lo32, hi);
            IntPtr value = new IntPtr(valueInt64);
            return ObjectWrapper.Wrap(value);
        }

        /// <summary>
        /// The same assembly as BoxUInt64; new UIntPtr(ulong) throws an OverflowException in a
        /// 32-bit process when the value does not fit in a uint.
        /// </summary>
        public ObjectWrapper BoxUIntPtr(Int32 lo, Int32 hi)
        {
            UInt32 lo32 = InteropAgent.GetUInt32FromInt32(lo);
            UInt32 hi32 = InteropAgent.GetUInt32FromInt32(hi);
            UInt64 valueUInt64 = InteropAgent.UInt64FromComponents(lo32, hi32);
            UIntPtr value = new UIntPtr(valueUInt64);
            return ObjectWrapper.Wrap(value);
        }

        public ObjectWrapper BoxSingle(Single value)
        {
            return ObjectWrapper.Wrap(value);
        }

        public ObjectWrapper BoxDouble(Double value)
        {
            return ObjectWrapper.Wrap(value);
        }

        /// <summary>
        /// lo, mid and hi form the 96-bit integer and scale is the count of decimal places, which
        /// must be 0 to 28; for example lo=12345, scale=2 gives 123.45.
        /// </summary>
        public ObjectWrapper BoxDecimal(int lo, int mid, int hi, bool isNegative, byte scale)
        {
            Decimal value = new Decimal(lo, mid, hi, isNegative, scale);
            return ObjectWrapper.Wrap(value);
        }

        public ObjectWrapper BoxEnum(TypeWrapper type, string value)
        {
            Type enumType = ObjectWrapper.Unwrap(type) as Type;
            // The parse ignores case and accepts member names, comma-separated names and numeric
            // strings; an unknown name throws an ArgumentException.
            Object enumValue = Enum.Parse(enumType, value, true);
            return ObjectWrapper.Wrap(enumValue);
        }

        public ObjectWrapper BoxDateTime(int year, int month, int day, int hour, int minute, int second)
        {
            // The value has no millisecond part; out-of-range components throw an
            // ArgumentOutOfRangeException.
            DateTime value = new DateTime(year, month, day, hour, minute, second);
            return ObjectWrapper.Wrap(value);
        }

        public ObjectWrapper BoxString(string value)
        {
            return ObjectWrapper.Wrap(value);
        }

        public ObjectWrapper BoxDBNull()
        {
            DBNull value = DBNull.Value;
            return ObjectWrapper.Wrap(value);
        }

        /// <summary>
        /// Each Unbox* method casts the unwrapped object directly, so the boxed type must match
        /// exactly: a boxed Int32 cannot be unboxed as Int16 and throws an InvalidCastException.
        /// </summary>
        public bool UnboxBoolean(ObjectWrapper value)
        {
            return (bool)ObjectWrapper.Unwrap(value);
        }

        public sbyte UnboxSByte(ObjectWrapper value)
        {
            return (sbyte)ObjectWrapper.Unwrap(value);
        }

        public byte UnboxByte(ObjectWrapper value)
        {
            return (byte)ObjectWrapper.Unwrap(value);
        }

        public char UnboxChar(ObjectWrapper value)
        {
            return (char)ObjectWrapper.Unwrap(value);
        }

        public Int16 UnboxInt16(ObjectWrapper value)
        {
            return (Int16)ObjectWrapper.Unwrap(value);
        }

        public UInt16 UnboxUInt16(ObjectWrapper value)
        {
            return (UInt16)ObjectWrapper.Unwrap(value);
        }

        public Int32 UnboxInt32(ObjectWrapper value)
        {
            return (Int32)ObjectWrapper.Unwrap(value);
        }

        public UInt32 UnboxUInt32(ObjectWrapper value)
        {
            return (UInt32)ObjectWrapper.Unwrap(value);
        }

        /// <summary>
        /// UnboxInt64Hi and UnboxInt64Lo split the value the way BoxInt64 joins it: a signed high
        /// half and an unsigned low half.
        /// </summary>
        public Int32 UnboxInt64Hi(ObjectWrapper value)
        {
            Int64 valueInt64 = (Int64)ObjectWrapper.Unwrap(value);
            Int32 valueInt32 = InteropAgent.Int64Hi(valueInt64);
            return valueInt32;
        }

        public UInt32 UnboxInt64Lo(ObjectWrapper value)
        {
            Int64 valueInt64 = (Int64)ObjectWrapper.Unwrap(value);
            UInt32 valueUInt32 = InteropAgent.Int64Lo(valueInt64);
            return valueUInt32;
        }

        public UInt32 UnboxUInt64Hi(ObjectWrapper value)
        {
            UInt64 valueUInt64 = (UInt64)ObjectWrapper.Unwrap(value);
            UInt32 valueUInt32 = InteropAgent.UInt64Hi(valueUInt64);
            return valueUInt32;
        }

        public UInt32 UnboxUInt64Lo(ObjectWrapper value)
        {
            UInt64 valueUInt64 = (UInt64)ObjectWrapper.Unwrap(value);
            UInt32 valueUInt32 = InteropAgent.UInt64Lo(valueUInt64);
            return valueUInt32;
        }

        /// <summary>
        /// Going through ToInt64 gives the same split in 32-bit and 64-bit processes.
        /// </summary>
        public Int32 UnboxIntPtrHi(ObjectWrapper value)
        {
            IntPtr valueIntPtr = (IntPtr)ObjectWrapper.Unwrap(value);
            Int64 valueInt64 = valueIntPtr.ToInt64();
            Int32 valueInt32 = InteropAgent.Int64Hi(valueInt64);
            return valueInt32;
        }

        public UInt32 UnboxIntPtrLo(ObjectWrapper value)
        {
            IntPtr valueIntPtr = (IntPtr)ObjectWrapper.Unwrap(value);
            Int64 valueInt64 = valueIntPtr.ToInt64();
            UInt32 valueUInt32 = InteropAgent.Int64Lo(valueInt64);
            return valueUInt32;
        }

        public UInt32 UnboxUIntPtrHi(ObjectWrapper value)
        {
            UIntPtr valueUIntPtr = (UIntPtr)ObjectWrapper.Unwrap(value);
            UInt64 valueUInt64 = valueUIntPtr.ToUInt64();
            UInt32 valueUInt32 = InteropAgent.UInt64Hi(valueUInt64);
            return valueUInt32;
        }

        public UInt32 UnboxUIntPtrLo(ObjectWrapper value)
        {
            UIntPtr valueUIntPtr = (UIntPtr)ObjectWrapper.Unwrap(value);
            UInt64 valueUInt64 = valueUIntPtr.ToUInt64();
            UInt32 valueUInt32 = InteropAgent.UInt64Lo(valueUInt64);
            return valueUInt32;
        }

        public Single UnboxSingle(ObjectWrapper value)
        {
            return (Single)ObjectWrapper.Unwrap(value);
        }

        public Double UnboxDouble(ObjectWrapper value)
        {
            return (Double)ObjectWrapper.Unwrap(value);
        }

        /// <summary>
        /// Decimal.GetBits returns four ints: elements 0 to 2 hold the 96-bit integer and element 3
        /// holds the flags. For 123.45 the result is {12345, 0, 0, 0x00020000}.
        /// </summary>
        public Int32 UnboxDecimalLo(ObjectWrapper value)
        {
            Decimal valueDecimal = (Decimal)ObjectWrapper.Unwrap(value);
            int[] bits = Decimal.GetBits(valueDecimal);
            return bits[0];
        }

        public Int32 UnboxDecimalMid(ObjectWrapper value)
        {
            Decimal valueDecimal = (Decimal)ObjectWrapper.Unwrap(value);
            int[] bits = Decimal.GetBits(valueDecimal);
            return bits[1];
        }

        public Int32 UnboxDecimalHi(ObjectWrapper value)
        {
            Decimal valueDecimal = (Decimal)ObjectWrapper.Unwrap(value);
            int[] bits = Decimal.GetBits(valueDecimal);
            return bits[2];
        }

        public byte UnboxDecimalScale(ObjectWrapper value)
        {
            Decimal valueDecimal = (Decimal)ObjectWrapper.Unwrap(value);
            int[] bits = Decimal.GetBits(valueDecimal);
            // Bits 16 to 23 of the flags hold the scale; with 0x00020000 the mask and shift give
            // 2.
            return Convert.ToByte((bits[3] & 0xff0000) >> 16);
        }

        public bool UnboxDecimalIsNegative(ObjectWrapper value)
        {
            Decimal valueDecimal = (Decimal)ObjectWrapper.Unwrap(value);
            int[] bits = Decimal.GetBits(valueDecimal);
            // 0x80000000 is a uint literal, so the int is widened to long before the AND, and the
            // result is nonzero only when bit 31, the sign bit, is set.
            return ((bits[3] & 0x80000000) != 0);
        }

        /// <summary>
        /// Enum.GetName returns null for a value with no matching member, such as a combination of
        /// flags; the numeric "d" format is then used, so a value of 3 gives "3".
        /// </summary>
        public String UnboxEnum(ObjectWrapper value)
        {
            Enum valueEnum = (Enum)ObjectWrapper.Unwrap(value);
            String name = null;
            try
            {
                name = Enum.GetName(valueEnum.GetType(), valueEnum);
            }
            catch
            {
            }
            if (name == null)
            {
                name = valueEnum.ToString("d");
            }
            return name;
        }

        public Double UnboxDateTime(ObjectWrapper value)
        {
            DateTime valueDateTime = (DateTime)ObjectWrapper.Unwrap(value);
            // Returned as an OLE Automation date, whose fractional part is the time of day.
            return valueDateTime.ToOADate();
        }

        public String UnboxString(ObjectWrapper value)
        {
            return (String)ObjectWrapper.Unwrap(value);
        }

        public ObjectWrapper GetCurrentApplication()
        {
            return ObjectWrapper.Wrap(Application.Current);
        }

        public ArrayWrapper GetAssemblies()
        {
            // Copied into an array because ArrayWrapper wraps an Array, not a List.
            List<Assembly> assembliesList = AssembliesAgent.GetAssemblies();
            Assembly[] assemblies = new Assembly[assembliesList.Count];
            assembliesList.CopyTo(assemblies);
            return ArrayWrapper.Wrap(assemblies);
        }

        public void GC_Collect()
        {
            GC.Collect();
        }

        /// <summary>
        /// The static Sl* methods can be called from managed code without an agent instance; the
        /// instance methods below delegate to them for script callers.
        /// </summary>
        public static void SlPrintVisualTree()
        {
            NativeUIAgent.PrintVisualTree();
        }

        public static void SlPrintVisualTreeFor(DependencyObject root)
        {
            NativeUIAgent.PrintVisualTreeFor(root);
        }

        public void PrintVisualTree()
        {
            SlPrintVisualTree();
        }

        public void PrintVisualTreeFor(ObjectWrapper root)
        {
            // A root that is not a DependencyObject reaches the printer as null.
            SlPrintVisualTreeFor(root.Unwrap() as DependencyObject);
        }

        /// <summary>
        /// A null parent is passed on as null, while a non-null parent that is not a
        /// DependencyObject gives a null result instead of an enumerator. optionsContext must not
        /// be null.
        /// </summary>
        public EnumeratorWrapper NUIObject_GetChildren(ObjectWrapper parent, AgOptionsContext optionsContext)
        {
            Object unwrappedParent = ObjectWrapper.Unwrap(parent);
            if ((unwrappedParent != null) && !(unwrappedParent is DependencyObject))
            {
                return null;
            }
            return EnumeratorWrapper.Wrap(NativeUITreeAgent.NUIObject_GetChildren(unwrappedParent as DependencyObject, optionsContext.GetOptions()).GetEnumerator());
        }

        public bool NUIObject_IsUIElement(ObjectWrapper value)
        {
            // Reports whether the unwrapped object derives from UIElement.
            return ObjectWrapper.Unwrap(value) is UIElement;
        }

        public ObjectWrapper GetNUIObjectFromPoint(int left, int top, AgOptionsContext optionsContext)
        {
            // The coordinates are passed on unchanged together with the options from the context.
            return ObjectWrapper.Wrap(NativeUITreeAgent.GetNUIObjectFromPoint(left, top, true, optionsContext.GetOptions()));
        }

        public ObjectWrapper GetFocusedNUIObject(AgOptionsContext optionsContext)
        {
            return ObjectWrapper.Wrap(NativeUITreeAgent.GetFocusedNUIObject(optionsContext.GetOptions()));
        }

        // Used for AutomationPeers returned outside of this plugin and requiring an IRawElementProviderSimple
        //
        public ObjectWrapper GetUIAPeerFromUIAProvider(ObjectWrapper provider)
        {
            // The provider is cast to IRawElementProviderSimple, so any other object reaches
            // PeerFromProvider as null.
            return ObjectWrapper.Wrap(UIAutomationAgent.PeerFromProvider(ObjectWrapper.Unwrap(provider) as IRawElementProviderSimple));
        }

        public ObjectWrapper GetUIASafeProviderFromUIAProvider(ObjectWrapper provider)
        {
            return ObjectWrapper.Wrap(UIAutomationAgent.SafeProviderFromProvider(ObjectWrapper.Unwrap(provider)));
        }

        // Used for AutomationPeers returned within this plugin
        //
        public ObjectWrapper AutomationPeer_GetPattern(ObjectWrapper self, string pattern)
        {
            // The unwrapped object is cast to AutomationPeer, and the pattern is looked up by its
            // string name.
            return ObjectWrapper.Wrap(UIAutomationAgent.AutomationPeer_GetPattern(ObjectWrapper.Unwrap(self) as AutomationPeer, pattern));
        }
    }
}
