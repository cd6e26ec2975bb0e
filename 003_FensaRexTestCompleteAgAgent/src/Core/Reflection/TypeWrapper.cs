/*
 * Script-callable wrapper for a Type that describes it and enumerates its members. Wrappers are
 * cached per type, so repeated Wrap calls return one shared instance keyed by full name plus type
 * handle hash. The member lists are filled lazily by CollectInfo, which must run before any count
 * or index getter, since those read the arrays it fills. Fields, properties, methods and
 * constructors are limited to public members declared on the type itself; inherited members are
 * reached through GetBaseType.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Browser;

namespace FensaRex.TestComplete.AgAgent.Core.Reflection
{
    [ScriptableType]
    public class TypeWrapper : ObjectWrapper
    {
        private const bool supportHiddenMembers = false;
        /// <summary>
        /// Set once under the instance lock, so the collection runs a single time per cached
        /// wrapper.
        /// </summary>
        private bool isInfoCollected = false;

        /// <summary>
        /// Cache shared by all threads and guarded by locking the dictionary itself.
        /// </summary>
        static private Dictionary<string, TypeWrapper> types = new Dictionary<string, TypeWrapper>();

        private TypeWrapper(Type toWrap)
            : base(toWrap)
        {
        }

        /// <summary>
        /// A null FullName, as for a generic parameter, concatenates as empty, leaving only the
        /// handle hash as the key.
        /// </summary>
        private static string GetUniqueTypeId(Type type)
        {
            return type.FullName + GetTypeHandle(type).ToString();
        }

        /// <summary>
        /// Looks up or adds under the lock, so concurrent calls for one type get the same wrapper
        /// and the info that wrapper collected.
        /// </summary>
        internal static TypeWrapper Wrap(Type toWrap)
        {
            if (toWrap == null)
                return null;
            string typeId = GetUniqueTypeId(toWrap);
            TypeWrapper result = null;
            lock (types)
            {
                if (!types.TryGetValue(typeId, out result))
                {
                    result = new TypeWrapper(toWrap);
                    types.Add(typeId, result);
                }
            }
            return result;
        }

        /// <summary>
        /// Wrappers created after clearing start with no collected info and need CollectInfo again.
        /// </summary>
        internal static void ClearCache()
        {
            lock (types)
            {
                types.Clear();
            }
        }

        /// <summary>
        /// Locking this lets concurrent callers trigger collection only once; all four arrays are
        /// filled before the flag is set.
        /// </summary>
        public void CollectInfo()
        {
            Type wrapped = (Unwrap() as Type);
            lock (this)
            {
                if (!isInfoCollected)
                {
                    CollectFields(wrapped);
                    CollectProperties(wrapped);
                    CollectMethods(wrapped);
                    CollectConstructors(wrapped);
                    isInfoCollected = true;
                }
            }
        }

        private static int GetTypeHandle(Type type)
        {
            return type.TypeHandle.GetHashCode();
        }

        private const string cAgType_SignatureArray = "System.Array*";
        private const string cAgType_SignatureEnum = "System.Enum*";
        private const string cAgType_SignatureNullable = "System.Nullable*";

        /// <summary>
        /// Enums map first to a generic enum marker. System.Array itself keeps its full name, while
        /// every concrete array type maps to the array marker. For example, Int32[] gives
        /// "System.Array*", a closed nullable such as Int32? gives "System.Nullable*", and the open
        /// Nullable&lt;&gt; definition, which has no underlying type, gives its full name.
        /// </summary>
        public string GetSignature()
        {
            Type type = (Unwrap() as Type);
            if (type.IsEnum)
                return cAgType_SignatureEnum;
            if (type.Equals(typeof(System.Array)))
                return typeof(System.Array).FullName;
            if (type.IsArray)
                return cAgType_SignatureArray;
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(System.Nullable<>)))
            {
                if (Nullable.GetUnderlyingType(type) == null)
                    return type.FullName;
                else
                    return cAgType_SignatureNullable;
            }
            return type.FullName;
        }

        public string GetName()
        {
            return (Unwrap() as Type).Name;
        }

        public string GetFullName()
        {
            return (Unwrap() as Type).FullName;            
        }

        public string GetNamespace()
        {
            return (Unwrap() as Type).Namespace;
        }

        public AssemblyWrapper GetAssembly()
        {
            return AssemblyWrapper.Wrap((Unwrap() as Type).Assembly);
        }

        public int GetTypeHandle()
        {
            return GetTypeHandle(Unwrap() as System.Type);
        }

        /// <summary>
        /// Object and interface types have no base type and give null.
        /// </summary>
        public TypeWrapper GetBaseType()
        {
            Type baseType = (Unwrap() as Type).BaseType;
            if (baseType != null)
                return Wrap(baseType);
            return null;
        }

        public bool GetIsInterface()
        {
            return (Unwrap() as Type).IsInterface;
        }

        /// <summary>
        /// Type.GetArrayRank throws for non-array types, so callers should check the signature
        /// first.
        /// </summary>
        public int GetArrayRank()
        {
            return (Unwrap() as Type).GetArrayRank();
        }

        public TypeWrapper GetElementType()
        {
            return Wrap((Unwrap() as Type).GetElementType());
        }

        public bool GetIsByRef()
        {
            return (Unwrap() as Type).IsByRef;
        }

        /// <summary>
        /// Non-nullable types have no underlying type, which Wrap turns into null.
        /// </summary>
        public TypeWrapper GetNullableUnderlyingType()
        {
            return Wrap(Nullable.GetUnderlyingType(Unwrap() as Type));
        }

        private FieldInfo[] fields;
        private const BindingFlags fieldsFilter = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;

        private void CollectFields(Type wrapped)
        {
            fields = wrapped.GetFields(fieldsFilter);
        }

        public int GetFieldsCount()
        {
            return fields.Length;
        }

        /// <summary>
        /// idx must lie in 0 to GetFieldsCount() - 1. Each call creates a new field wrapper.
        /// </summary>
        public FieldInfoWrapper GetField(int idx)
        {
            return FieldInfoWrapper.Wrap(fields[idx]);
        }

        private PropertyInfo[] properties;
        private const BindingFlags propertiesFilter = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;

        private void CollectProperties(Type wrapped)
        {
            properties = wrapped.GetProperties(propertiesFilter);
        }

        public int GetPropertiesCount()
        {
            return properties.Length;
        }

        public PropertyInfoWrapper GetProperty(int idx)
        {
            return PropertyInfoWrapper.Wrap(properties[idx]);
        }

        private MethodInfo[] methods;
        private const BindingFlags methodsFilter = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;

        /// <summary>
        /// Sorting by signature groups overloads from fewest to most parameters. Entries that
        /// compare equal have no defined relative order.
        /// </summary>
        private void CollectMethods(Type wrapped)
        {
            methods = wrapped.GetMethods(methodsFilter);
            Array.Sort(methods, MethodBaseWrapper.Comparer);
        }

        public int GetMethodsCount()
        {
            return methods.Length;
        }

        public MethodInfoWrapper GetMethod(int idx)
        {
            return MethodInfoWrapper.Wrap(methods[idx]);
        }
        
        private ConstructorInfo[] constructors;
        private const BindingFlags constructorsFilter = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;

        /// <summary>
        /// Sorted with the same signature comparer as methods, so indexes stay stable for a given
        /// type.
        /// </summary>
        private void CollectConstructors(Type wrapped)
        {
            constructors = wrapped.GetConstructors(constructorsFilter);
            Array.Sort(constructors, MethodBaseWrapper.Comparer);
        }

        public int GetConstructorsCount()
        {
            return constructors.Length;
        }

        public ConstructorInfoWrapper GetConstructor(int idx)
        {
            return ConstructorInfoWrapper.Wrap(constructors[idx]);
        }
    }
}
