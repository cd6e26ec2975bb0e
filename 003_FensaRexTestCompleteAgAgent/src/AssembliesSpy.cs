/*
 * Keeps a process-wide registry of assemblies passed to RegisterAssembly. Each assembly is held
 * only through a weak reference, so registering it does not keep it alive. RegisterAssembly and
 * GetAssemblies lock on the shared list before touching it. Both go through ValidateAssemblies,
 * which drops providers whose assembly has been collected and returns the live ones. Duplicate
 * checks and snapshots therefore only ever see live assemblies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace FensaRex.TestComplete.AgAgent
{
    public class AssembliesSpy
    {
        #region Private static fields

        /// <summary>
        /// Shared registry, and also the lock object used by RegisterAssembly and GetAssemblies.
        /// </summary>
        static List<IAssemblyProvider> registeredAssemblies = new List<IAssemblyProvider>();

        #endregion

        #region Public/internal methods

        #region RegisterAssembly

        public static void RegisterAssembly(Assembly assembly)
        {
            if (assembly == null)
                return;

            lock (registeredAssemblies)
            {
                AddAssembly(assembly);
            }
        }

        #endregion
        #endregion

        #region Private staff

        #region CreateAssemblyProvider

        static IAssemblyProvider CreateAssemblyProvider(Assembly assembly)
        {
            return new DefaultAssemblyProvider(assembly);
        }

        #endregion
        #region AddAssembly

        static void AddAssembly(Assembly assembly)
        {
            // Checks for a duplicate against the pruned live list, so registering the same
            // assembly twice yields one provider. As a side effect, it discards dead entries.
            if (!ValidateAssemblies().Contains(assembly))
                registeredAssemblies.Add(CreateAssemblyProvider(assembly));
        }

        #endregion
        #region RemoveAssembly

        /// <summary>
        /// Removes only the first provider whose live assembly matches. A provider whose target was
        /// collected returns null and never matches.
        /// </summary>
        static void RemoveAssembly(Assembly assembly)
        {
            IAssemblyProvider assemblyProvider = null;
            foreach (IAssemblyProvider provider in registeredAssemblies)
            {
                Assembly a = provider.GetAssembly();
                if (a != null && a == assembly)
                {
                    assemblyProvider = provider;
                    break;
                }
            }
            if (assemblyProvider != null)
                registeredAssemblies.Remove(assemblyProvider);
        }

        #endregion
        #region ValidateAssemblies

        /// <summary>
        /// Collects first and removes afterwards, because removing from a List inside its own
        /// foreach throws. Both callers hold the lock on registeredAssemblies while this runs.
        /// </summary>
        static List<Assembly> ValidateAssemblies()
        {
            List<Assembly> result = new List<Assembly>();
            List<IAssemblyProvider> providersToRemove = new List<IAssemblyProvider>();

            foreach (IAssemblyProvider provider in registeredAssemblies)
            {
                Assembly assembly = provider.GetAssembly();

                if (assembly != null)
                    result.Add(assembly);
                else
                    providersToRemove.Add(provider);
            }

            foreach (IAssemblyProvider provider in providersToRemove)
                registeredAssemblies.Remove(provider);

            return result;
        }

        #endregion
        #endregion

        #region Internal static methods

        #region GetAssemblies

        /// <summary>
        /// The returned list is a new List built inside the lock, so callers can enumerate it
        /// afterwards without locking.
        /// </summary>
        internal static List<Assembly> GetAssemblies()
        {
            List<Assembly> result = null;

            lock (registeredAssemblies)
            {
                result = ValidateAssemblies();
            }

            return result;
        }

        #endregion

        #endregion

        #region Private types

        private interface IAssemblyProvider
        {
            Assembly GetAssembly();
        }

        class DefaultAssemblyProvider : IAssemblyProvider
        {
            #region Fields

            /// <summary>
            /// Weak reference, so a registered assembly can still be collected; the constructor
            /// sets its target.
            /// </summary>
            WeakReference userAssembly = new WeakReference(null);

            #endregion

            #region Constructor

            internal DefaultAssemblyProvider(Assembly userAssembly)
            {
                this.userAssembly.Target = userAssembly;
            }

            #endregion
        
            #region Public/internal methods

            public Assembly GetAssembly()
            {
                object target = userAssembly.Target;
                // A null here means the target was collected or is not an Assembly.
                // ValidateAssemblies treats that as a provider to drop.
                return target != null ? target as Assembly : null;
            }

            #endregion
        }

        #endregion
    }
}
