using System;
using System.Windows;
using System.Reflection;
using System.Collections.Generic;

namespace FensaRex.TestComplete.AgAgent.Core
{
	/// <summary>
	/// Provides access to assemblies that are part of current silverlight application context.
	/// </summary>
	public class AssembliesAgent
	{
		/// <summary>
		/// Sync object of <see cref="deploymentAssemblies"/> field.
		/// </summary>
		private static object deploymentAssembliesLock = new object();
		/// <summary>
		/// List of assemblies that takes part in deployment.
		/// </summary>
		private static List<Assembly> deploymentAssemblies = null;

    /// <summary>
    /// Retrieves list of assemblies taking part in Silverlight application.
    /// </summary>
    /// <returns>List of assemblies taking part in Silverlight application.</returns>
		internal static List<Assembly> GetAssemblies()
		{
			// This returns a fresh copy, so adding assemblies below never changes the cached
			// deployment list.
			List<Assembly> result = GetDeploymentAssemblies();
			// Contains checks keep the list free of duplicates when the same assembly appears in
			// more than one source.
			foreach (Assembly assembly in AssembliesSpy.GetAssemblies())
			{
				if (!result.Contains(assembly))
				{
					result.Add(assembly);
				}
			}
			// The core library is added last so its types can be looked up even though it is not
			// part of the deployment.
			Assembly mscorlibAssembly = typeof(System.Object).Assembly;
			if (mscorlibAssembly != null)
			{
				if (!result.Contains(mscorlibAssembly))
				{
					result.Add(mscorlibAssembly);
				}
			}
			return result;
		}

    /// <summary>
    /// Retrieves type specified by name and assembly.
    /// </summary>
    /// <param name="assemblyName">Name of assembly where needed type is declared.</param>
    /// <param name="typeName">Full name of the type</param>
    /// <returns>Needed type.</returns>
		internal static Type FindType(string assemblyName, string typeName)
		{
			Assembly assembly = FindAssembly(assemblyName);
			if (assembly == null)
			{
				return null;
			}
			return FindType(assembly, typeName);
		}

    /// <summary>
    /// Retrieves assembly that takes part in silverlight application.
    /// </summary>
    /// <param name="assemblyName">Name of the assembly to be retrieved.</param>
    /// <returns>The assembly specified by name.</returns>
		private static Assembly FindAssembly(string assemblyName)
		{
			// Only deployment assemblies are searched here, not those from AssembliesSpy or the
			// core library, and the full display name must match exactly.
			Assembly result = null;
			lock (deploymentAssembliesLock)
			{
				RetrieveDeploymentAssemblies();
				foreach (Assembly assembly in deploymentAssemblies)
				{
					if (assembly.FullName == assemblyName)
					{
						result = assembly;
						break;
					}
				}
			}
			return result;
		}

    /// <summary>
    /// Retrieves type declared in the specified assembly and with the specified full name.
    /// </summary>
    /// <param name="assembly">Assembly that takes part in silverlight application and contains type to be retrieved.</param>
    /// <param name="typeName">Full name of the type to be retrieved.</param>
    /// <returns>Type declared in the specified assembly and with the specified full name.</returns>
		private static Type FindType(Assembly assembly, string typeName)
		{
			// GetTypes can throw when some types fail to load, and the exception is not caught
			// here; the first exact FullName match wins.
			Type[] types = assembly.GetTypes();
			foreach (Type type in types)
			{
				if (type.FullName == typeName)
				{
					return type;
				}
			}
			return null;
		}

    /// <summary>
    /// Retrieves list of assemblies taken part in application deployment.
    /// </summary>
    /// <returns>List of <see cref="Assembly"/> objects that take part in silverlight application.</returns>
		private static List<Assembly> GetDeploymentAssemblies()
		{
			List<Assembly> result = new List<Assembly>();
			// The lock covers both the lazy fill and the copy, so a caller never sees a half-built
			// list.
			lock (deploymentAssembliesLock)
			{
				RetrieveDeploymentAssemblies();
				result.AddRange(deploymentAssemblies);
			}
			return result;
		}

    /// <summary>
    /// Collects list of assemblies that take part in silverlight application deloyment.
    /// </summary>
		private static void RetrieveDeploymentAssemblies()
		{
			// The list is built once and cached for the process lifetime; callers must hold
			// deploymentAssembliesLock.
			if (deploymentAssemblies != null)
			{
				return;
			}
			deploymentAssemblies = new List<Assembly>();
			// Deployment.Current and Application.GetResourceStream are expected to run on the UI
			// thread.
			PresentationFrameworkCollection<AssemblyPart> assemblyParts = Deployment.Current.Parts;
			foreach (AssemblyPart assemblyPart in assemblyParts)
			{
				Assembly assembly = RetrieveAssemblyByAssemblyPart(assemblyPart);
				if (assembly != null)
				{
					deploymentAssemblies.Add(assembly);
				}
			}
		}

    /// <summary>
    /// Retrieves <see cref="Assembly"/> that takes part in silverlight application and is represented by the specified <see cref="AssemblyPart"/>.
    /// </summary>
		private static Assembly RetrieveAssemblyByAssemblyPart(AssemblyPart assemblyPart)
		{
			Assembly result = null;
			// Any failure to read or load a part yields null, and that part is then left out of
			// the cached list for good.
			try
			{
				System.Windows.Resources.StreamResourceInfo resourceInfo = Application.GetResourceStream(new Uri(assemblyPart.Source, UriKind.Relative));
				using (System.IO.Stream stream = resourceInfo.Stream)
				{
					result = new AssemblyPart().Load(stream);
				}
			}
			catch
			{
			}
			return result;
		}
	}
}
