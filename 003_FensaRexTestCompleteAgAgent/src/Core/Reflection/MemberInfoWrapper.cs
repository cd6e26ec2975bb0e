/*
 * Abstract base for member wrappers that dispatches creation to the property, field or method
 * wrapper and encodes modifiers as a small bit set for script callers. Subclasses supply the raw
 * flags through DoGetModifiers.
 */
using System.Reflection;
using System.Windows.Browser;

namespace FensaRex.TestComplete.AgAgent.Core.Reflection
{
    [ScriptableType]
    public abstract class MemberInfoWrapper : ObjectWrapper
    {
        /// <summary>
        /// Modifier bits. Public members carry no access bit, so 0 means public instance.
        /// </summary>
        private const int cAgMemberInfo_ModifierStatic = 0x1;
        private const int cAgMemberInfo_ModifierProtected = 0x2;
        private const int cAgMemberInfo_ModifierPrivate = 0x4;

        internal static MemberInfoWrapper Wrap(MemberInfo toWrap)
        {
            if (toWrap == null)
                return null;
            // Any member kind other than property, field or method base, such as an event or
            // nested type, gets no wrapper.
            if (toWrap is PropertyInfo)
                return PropertyInfoWrapper.Wrap(toWrap as PropertyInfo);
            if (toWrap is FieldInfo)
                return FieldInfoWrapper.Wrap(toWrap as FieldInfo);
            if (toWrap is MethodBase)
                return MethodBaseWrapper.Wrap(toWrap as MethodBase);
            return null;
        }

        /// <summary>
        /// Everything that is neither public nor private is reported as protected. For example, a
        /// private static member gives 0x1 | 0x4 = 0x5, and an internal instance member gives 0x2.
        /// </summary>
        protected static int GetMemberModifiers(bool isPrivate, bool isPublic, bool isStatic)
        {
            int modifiers = (isStatic) ? cAgMemberInfo_ModifierStatic : 0;
            if (!isPublic)
            {
                if (isPrivate)
                    modifiers |= cAgMemberInfo_ModifierPrivate;
                else
                    modifiers |= cAgMemberInfo_ModifierProtected;
            }
            return modifiers;
        }

        protected abstract int DoGetModifiers();

        protected MemberInfoWrapper(MemberInfo toWrap)
            : base(toWrap)
        {
        }

        public string GetName()
        {
            return (Unwrap() as System.Reflection.MemberInfo).Name;
        }

        public int GetModifiers()
        {
            return DoGetModifiers();
        }
    }
}
