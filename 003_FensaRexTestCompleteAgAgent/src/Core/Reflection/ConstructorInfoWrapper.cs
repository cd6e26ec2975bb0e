/*
 * Script-callable wrapper for a constructor that creates objects from a script-supplied argument
 * array.
 */
using System;
using System.Reflection;
using System.Windows.Browser;

namespace FensaRex.TestComplete.AgAgent.Core.Reflection
{
    [ScriptableType]
    public class ConstructorInfoWrapper : MethodBaseWrapper
    {

        internal static ConstructorInfoWrapper Wrap(ConstructorInfo toWrap)
        {
            if (toWrap == null)
                return null;
            return new ConstructorInfoWrapper(toWrap);
        }

        private ConstructorInfoWrapper(ConstructorInfo toWrap)
            : base(toWrap)
        {
        }

        /// <summary>
        /// Copies the arguments into an object array and invokes the constructor, then copies each
        /// slot back so values that the constructor writes to ref or out parameters reach the
        /// caller's array. The new instance is returned wrapped.
        /// </summary>
        public ObjectWrapper Invoke(ArrayWrapper paramsArray)
        {
            var paramsAsArray = (ObjectWrapper.Unwrap(paramsArray) as System.Array);
            int paramsCount = paramsAsArray.Length;
            object[] paramsArray_objectNet = new object[paramsCount];
            for (int i = 0; i < paramsCount; ++i)
                paramsArray_objectNet[i] = paramsAsArray.GetValue(i);
            var result = (Unwrap() as System.Reflection.ConstructorInfo).Invoke(paramsArray_objectNet);
            for (int i = 0; i < paramsCount; ++i)
                paramsAsArray.SetValue(paramsArray_objectNet[i], i);
            return ObjectWrapper.Wrap(result);
        }
    }
}
