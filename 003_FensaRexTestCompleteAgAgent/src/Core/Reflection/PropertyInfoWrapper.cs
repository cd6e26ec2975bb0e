/*
 * Script-callable wrapper for a property that reports modifiers and read/write access and hands
 * out its accessor methods as method wrappers.
 */
using System.Reflection;
using System.Windows.Browser;

namespace FensaRex.TestComplete.AgAgent.Core.Reflection
{
    [ScriptableType]
    public class PropertyInfoWrapper : MemberInfoWrapper
    {
        /// <summary>
        /// Access bits returned by GetReadWriteAccess.
        /// </summary>
        private const int cAgPropertyInfo_AccessCanRead = 0x1;
        private const int cAgPropertyInfo_AccessCanWrite = 0x2;

        internal static PropertyInfoWrapper Wrap(PropertyInfo toWrap)
        {
            if (toWrap == null)
                return null;
            return new PropertyInfoWrapper(toWrap);
        }

        private PropertyInfoWrapper(PropertyInfo toWrap)
            : base(toWrap)
        {
        }

        /// <summary>
        /// Modifiers come from the getter when the property is readable, otherwise from the setter.
        /// Passing true includes non-public accessors. For example, a public getter with a private
        /// setter reports 0, which means public.
        /// </summary>
        protected override int DoGetModifiers()
        {
            PropertyInfo propertyInfo = (Unwrap() as PropertyInfo);
            bool canRead = propertyInfo.CanRead;
            bool canWrite = propertyInfo.CanWrite;
            MethodInfo methodInfo = null;
            if (canRead)
                methodInfo = propertyInfo.GetGetMethod(true);
            else if (canWrite)
                methodInfo = propertyInfo.GetSetMethod(true);
            return GetMemberModifiers(methodInfo.IsPrivate, methodInfo.IsPublic, methodInfo.IsStatic);
        }

        /// <summary>
        /// Non-public getters are returned too. A property with no getter yields null.
        /// </summary>
        public MethodInfoWrapper GetGetMethod()
        {
            return MethodInfoWrapper.Wrap((Unwrap() as System.Reflection.PropertyInfo).GetGetMethod(true));
        }

        public MethodInfoWrapper GetSetMethod()
        {
            return MethodInfoWrapper.Wrap((Unwrap() as System.Reflection.PropertyInfo).GetSetMethod(true));
        }

        /// <summary>
        /// For example, a read-only property returns 1 and a read-write one returns 3.
        /// </summary>
        public int GetReadWriteAccess()
        {
            PropertyInfo propertyInfo = (Unwrap() as PropertyInfo);
            bool canRead = propertyInfo.CanRead;
            bool canWrite = propertyInfo.CanWrite;
            int readWriteAccess = 0;
            if (canRead)
                readWriteAccess |= cAgPropertyInfo_AccessCanRead;
            if (canWrite)
                readWriteAccess |= cAgPropertyInfo_AccessCanWrite;
            return readWriteAccess;
        }

    }
}
