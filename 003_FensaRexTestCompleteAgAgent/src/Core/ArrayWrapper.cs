/*
 * Wraps a CLR array so that script can read its length and get or set elements by index, with each
 * element passing through ObjectWrapper. AgAgent.NewArray creates new ones from an element type
 * and size, and Wrap maps a null array to null.
 */
using System;
using System.Windows.Browser;

namespace FensaRex.TestComplete.AgAgent.Core
{
    [ScriptableType]
    public class ArrayWrapper : ObjectWrapper
    {
        private ArrayWrapper(Array toWrap)
            : base(toWrap)
        {
        }

        internal ArrayWrapper(Type elementType, int size)
            : this(Array.CreateInstance(elementType, size))
        {
        }

        internal static ArrayWrapper Wrap(Array toWrap)
        {
            if (toWrap == null)
            {
                return null;
            }
            return new ArrayWrapper(toWrap);
        }

        public int GetCount()
        {
            return (this.Unwrap() as Array).Length;
        }

        public ObjectWrapper GetItem(int index)
        {
            return ObjectWrapper.Wrap((this.Unwrap() as Array).GetValue(index));
        }

        /// <summary>
        /// SetValue throws an InvalidCastException when the value does not fit the element type,
        /// and an IndexOutOfRangeException for a bad index.
        /// </summary>
        public void SetItem(int index, ObjectWrapper obj)
        {
            (this.Unwrap() as Array).SetValue(ObjectWrapper.Unwrap(obj), index);
        }
    }
}
