/*
 * Script-callable wrapper for a method that exposes its return type and invokes it with
 * script-supplied arguments.
 */
using System.Reflection;
using System.Windows.Browser;

namespace FensaRex.TestComplete.AgAgent.Core.Reflection
{
    [ScriptableType]
    public class MethodInfoWrapper : MethodBaseWrapper
    {

        internal static MethodInfoWrapper Wrap(MethodInfo toWrap)
        {
            if (toWrap == null)
                return null;
            return new MethodInfoWrapper(toWrap);
        }

        private MethodInfoWrapper(MethodInfo toWrap)
            : base(toWrap)
        {
        }

        public TypeWrapper GetReturnType()
        {
            return TypeWrapper.Wrap((Unwrap() as System.Reflection.MethodInfo).ReturnType);
        }

        /// <summary>
        /// Self is the target instance, or a null wrapper for a static method. Arguments are copied
        /// into an object array for the call and copied back afterwards, so ref and out results
        /// appear in the script's array. The return value is wrapped, and a void method yields
        /// null.
        /// </summary>
        public ObjectWrapper Invoke(ObjectWrapper self, ArrayWrapper paramsArray)
        {
            var paramsAsArray = (ObjectWrapper.Unwrap(paramsArray) as System.Array);
            int paramsCount = paramsAsArray.Length;
            object[] paramsArray_objectNet = new object[paramsCount];
            for (int i = 0; i < paramsCount; ++i)
                paramsArray_objectNet[i] = paramsAsArray.GetValue(i);
            var result = (Unwrap() as System.Reflection.MethodInfo).Invoke(ObjectWrapper.Unwrap(self), paramsArray_objectNet);
            for (int i = 0; i < paramsCount; ++i)
                paramsAsArray.SetValue(paramsArray_objectNet[i], i);
            return ObjectWrapper.Wrap(result);
        }
    }
}
