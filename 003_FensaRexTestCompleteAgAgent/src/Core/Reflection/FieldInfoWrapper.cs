/*
 * Script-callable wrapper for a field that exposes its modifiers and type and reads and writes its
 * value on a given instance.
 */
using System.Reflection;
using System.Windows.Browser;

namespace FensaRex.TestComplete.AgAgent.Core.Reflection
{
    [ScriptableType]
    public class FieldInfoWrapper : MemberInfoWrapper
    {

        internal static FieldInfoWrapper Wrap(FieldInfo toWrap)
        {
            if (toWrap == null)
                return null;
            return new FieldInfoWrapper(toWrap);
        }

        private FieldInfoWrapper(FieldInfo toWrap)
            : base(toWrap)
        {
        }

        /// <summary>
        /// Maps the field's access and static flags to the shared modifier bit set in
        /// MemberInfoWrapper.
        /// </summary>
        protected override int DoGetModifiers()
        {
            FieldInfo fieldInfo = (Unwrap() as FieldInfo);
            return GetMemberModifiers(fieldInfo.IsPrivate, fieldInfo.IsPublic, fieldInfo.IsStatic);
        }

        public TypeWrapper GetFieldType()
        {
            return TypeWrapper.Wrap((Unwrap() as System.Reflection.FieldInfo).FieldType);
        }

        /// <summary>
        /// For a static field, self is passed as a null wrapper, which unwraps to null as
        /// FieldInfo.GetValue expects; the result is wrapped again.
        /// </summary>
        public ObjectWrapper GetValue(ObjectWrapper self)
        {
            return ObjectWrapper.Wrap((Unwrap() as System.Reflection.FieldInfo).GetValue(ObjectWrapper.Unwrap(self)));
        }

        public void SetValue(ObjectWrapper self, ObjectWrapper value)
        {
            (Unwrap() as System.Reflection.FieldInfo).SetValue(ObjectWrapper.Unwrap(self), ObjectWrapper.Unwrap(value));
        }
    }
}
