/*
 * Script-callable wrapper for an Assembly that exposes its full name and its type list.
 */
using System;
using System.Reflection;
using System.Windows.Browser;

namespace FensaRex.TestComplete.AgAgent.Core.Reflection
{
    [ScriptableType]
    public class AssemblyWrapper : ObjectWrapper
    {

        internal static AssemblyWrapper Wrap(Assembly toWrap)
        {
            if (toWrap == null)
                return null;
            return new AssemblyWrapper(toWrap);
        }

        private AssemblyWrapper(Assembly toWrap)
            : base(toWrap)
        {
        }

        public string GetFullName()
        {
            return (Unwrap() as System.Reflection.Assembly).FullName;
        }

        /// <summary>
        /// Returns the raw Type array wrapped as an array; each element is wrapped only when the
        /// script reads it.
        /// </summary>
        public ArrayWrapper GetTypes()
        {
            System.Reflection.Assembly assembly = (Unwrap() as System.Reflection.Assembly);
            Type[] types = assembly.GetTypes();
            return ArrayWrapper.Wrap(types);
        }
    }
}
