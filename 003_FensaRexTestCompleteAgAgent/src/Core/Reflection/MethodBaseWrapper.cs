/*
 * Abstract base for method and constructor wrappers. It adds parameter-type listing and a comparer
 * that orders members by signature. Creation is dispatched to MethodInfoWrapper or
 * ConstructorInfoWrapper, and TypeWrapper uses the comparer to sort its method and constructor
 * lists.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Browser;

namespace FensaRex.TestComplete.AgAgent.Core.Reflection
{
    [ScriptableType]
    public abstract class MethodBaseWrapper : MemberInfoWrapper
    {
        /// <summary>
        /// Orders members by parameter count first, then by the full name of each parameter type in
        /// turn. The member name is ignored, so same-signature methods with different names compare
        /// equal. For example, (Int32) sorts before (String, Int32) because 1 &lt; 2.
        /// </summary>
        class MethodBaseComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                System.Reflection.MethodBase mbX = (x as MethodBase);
                System.Reflection.MethodBase mbY = (y as MethodBase);

                System.Reflection.ParameterInfo[] parametersX = mbX.GetParameters();
                System.Reflection.ParameterInfo[] parametersY = mbY.GetParameters();

                int parametersCount = parametersX.Length;
                int res = parametersCount.CompareTo(parametersY.Length);
                if (res != 0)
                    return res;
                for (int i = 0; i < parametersCount; ++i)
                {
                    string x_FullName = parametersX[i].ParameterType.FullName;
                    // A type without a full name, such as a generic parameter, compares as an
                    // empty string.
                    if (x_FullName == null) x_FullName = "";
                    string y_FullName = parametersY[i].ParameterType.FullName;
                    if (y_FullName == null) y_FullName = "";
                    res = x_FullName.CompareTo(y_FullName);
                    if (res != 0)
                        break;
                }

                return res;
            }
        }

        private static IComparer comparer = new MethodBaseComparer();
        internal static IComparer Comparer { get { return comparer; } }

        /// <summary>
        /// Hides MemberInfoWrapper.Wrap. Any MethodBase that is neither a method nor a constructor
        /// yields null.
        /// </summary>
        internal new static MethodBaseWrapper Wrap(MethodBase toWrap)
        {
            if (toWrap == null)
                return null;
            if (toWrap is MethodInfo)
                return MethodInfoWrapper.Wrap(toWrap as MethodInfo);
            if (toWrap is ConstructorInfo)
                return ConstructorInfoWrapper.Wrap(toWrap as ConstructorInfo);
            return null;
        }

        protected MethodBaseWrapper(MethodBase toWrap)
            : base(toWrap)
        {
        }

        protected override int DoGetModifiers()
        {
            System.Reflection.MethodBase methodInfo = (Unwrap() as System.Reflection.MethodBase);
            return GetMemberModifiers(methodInfo.IsPrivate, methodInfo.IsPublic, methodInfo.IsStatic);
        }

        /// <summary>
        /// Builds a Type array from the parameter list and returns it wrapped, with an empty array
        /// for parameterless members.
        /// </summary>
        public ArrayWrapper GetParamTypes()
        {
            System.Reflection.ParameterInfo[] paramsArray = (Unwrap() as System.Reflection.MethodBase).GetParameters();
            int paramsCount = paramsArray.Length;
            Type[] paramTypes = new Type[paramsCount];
            for (int i = 0; i < paramsCount; ++i)
                paramTypes[i] = paramsArray[i].ParameterType;
            return ArrayWrapper.Wrap(paramTypes);
        }

    }
}
