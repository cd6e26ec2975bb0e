/*
 * Wraps arbitrary .NET objects in script-callable wrappers and can give each live object a numeric
 * cookie string. Wrap picks a specialized wrapper from the runtime type of the object, and Unwrap
 * returns the object. Cookies come from a static table of weak references that all wrappers share,
 * so the same object gets the same cookie for as long as it stays alive. Slots left by collected
 * objects are reused, but their cookie numbers are not.
 */
using System;
using System.Collections.Generic;
using System.Windows.Browser;
using FensaRex.TestComplete.AgAgent.Core.Reflection;
using FensaRex.TestComplete.AgAgent.UI;
using System.Windows;

namespace FensaRex.TestComplete.AgAgent.Core
{

    [ScriptableType]
    public class ObjectWrapper
    {
        /// <summary>
        /// Next cookie to hand out. It is incremented on every new assignment, so a reused slot
        /// still gets a fresh number.
        /// </summary>
        private static Int64   newCookie = 0;
        /// <summary>
        /// Slot table shared by every wrapper. A slot whose weakRef is null is free for the next
        /// new object.
        /// </summary>
        private static List<LiveObject> liveObjects = new List<LiveObject>();

        private object wrapped;

        protected ObjectWrapper(Object toWrap)
        {
            this.wrapped = toWrap;
        }

        internal static ObjectWrapper Wrap(object toWrap)
        {
            if (toWrap == null)
                return null;
            // The Type check must come before the MemberInfo check, because System.Type derives
            // from MemberInfo and MemberInfoWrapper.Wrap returns null for it.
            if (toWrap is UIElement)
                return UIElementWrapper.Wrap(toWrap as UIElement);
            else if (toWrap is Type)
                return TypeWrapper.Wrap(toWrap as Type);
            else if (toWrap is Array)
                return ArrayWrapper.Wrap(toWrap as Array);
            else if (toWrap is System.Reflection.MemberInfo)
                return MemberInfoWrapper.Wrap(toWrap as System.Reflection.MemberInfo);
            else if (toWrap is System.Reflection.Assembly)
                return AssemblyWrapper.Wrap(toWrap as System.Reflection.Assembly);
            else
                return new ObjectWrapper(toWrap);
        }

        internal static object Unwrap(ObjectWrapper toUnwrap)
        {
            if (toUnwrap == null)
                return null;
            return toUnwrap.Unwrap();
        }

        protected internal object Unwrap()
        {
            return wrapped;
        }

        private class LiveObject
        {
            public WeakReference weakRef;
            public long cookie;
        }

        /// <summary>
        /// Scans every slot, clearing any whose target was collected and remembering the first free
        /// one, and returns the existing cookie if obj is already present (reference comparison).
        /// For example, with A alive as cookie 0, B collected as cookie 1 and newCookie at 2, a new
        /// object C takes B's cleared slot as cookie "2".
        /// </summary>
        private static string GetCookie(object obj)
        {
            LiveObject emptySlot = null;
            foreach (LiveObject liveObject in liveObjects)
            {
                if (liveObject.weakRef == null) { if (emptySlot == null) emptySlot = liveObject; continue; }
                object target = liveObject.weakRef.Target;
                if (target == null)
                {
                    liveObject.weakRef = null;
                    liveObject.cookie = -1;
                    if (emptySlot == null) emptySlot = liveObject;
                    continue;
                }
                if (target == obj)
                {
                    return liveObject.cookie.ToString();
                }
            }
            if (emptySlot == null)
            {
                emptySlot = new LiveObject();
                liveObjects.Add(emptySlot);
            }
            emptySlot.weakRef = new WeakReference(obj);
            emptySlot.cookie = newCookie++;
            return emptySlot.cookie.ToString();
        }

        public string GetCookie()
        {
            return ObjectWrapper.GetCookie(Unwrap());
        }

        public TypeWrapper GetObjectType()
        {
            return TypeWrapper.Wrap(wrapped.GetType());
        }

        /// <summary>
        /// Compares the wrapped objects by reference rather than the wrapper instances, so two
        /// wrappers around one object are equal.
        /// </summary>
        public bool ReferenceEquals(ObjectWrapper ow)
        {
            if (ow == null)
                return false;
            return wrapped == ObjectWrapper.Unwrap(ow);
        }

    }
}
