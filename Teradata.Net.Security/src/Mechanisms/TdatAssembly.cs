/*
 * Loads assemblies and searches them, in the order they were added, for embedded resource streams
 * and for types to create by name. Two parallel lists hold each assembly's name and its Assembly
 * object at the same index, so every add and remove touches both lists. Resource lookups and
 * instance creation fail with a PridevikException until at least one assembly has been added.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;

namespace Teradata.Net.Security.Mechanisms
{
	public sealed class TdatAssembly
	{
			
			/// <summary>
			/// Holds the path given to Add(String) or the FullName of an assembly added as an
			/// object; entry i always pairs with _AssemblyObjects[i].
			/// </summary>
			private List<String> _Assemblies;		// tracks our assemblies names
			private List<Assembly> _AssemblyObjects;	// tracks our assembly objects
			
			public TdatAssembly ()
			{
				_Assemblies = new List<String> ();
				_AssemblyObjects = new List<Assembly> ();
			}
			public ReadOnlyCollection<String> Assemblies {
				get {
					// Builds a new read-only wrapper over the name list on every call.
					return new ReadOnlyCollection<String> (_Assemblies);
				}
			}
			public void Add (String assemblyPath)
			{
					if (String.IsNullOrEmpty (assemblyPath) || assemblyPath.Trim ().Length == 0) {
							throw new ArgumentNullException ("assemblyPath");
					}
					Assembly loadedAssembly;
					// A missing file propagates unchanged, while any other load failure is wrapped
					// together with the path.
					try {
							loadedAssembly = Assembly.LoadFrom (assemblyPath);
					} catch (FileNotFoundException) {
							throw;
					} catch (Exception exception) {
							PridevikException PridevikException = new PridevikException (PridevikError.Instance.GetString ("PridevikTdatAssemblyLoadfromFailed"), "PridevikTdatAssemblyLoadfromFailedNumber", assemblyPath, exception);
							throw PridevikException;
					}
					// Names are recorded only after a successful load, which keeps the two lists
					// the same length.
					_Assemblies.Add (assemblyPath);
					_AssemblyObjects.Add (loadedAssembly);
			}
			public void Add (Assembly assembly)
			{
					if (assembly == (Assembly)null) {
							throw new System.ArgumentNullException ("assembly");
					}
					// Stored under FullName, so Remove must be passed that name rather than a file
					// path.
					_Assemblies.Add (assembly.FullName);
					_AssemblyObjects.Add (assembly);
			}
			public void Remove (String assemblyPath)
			{
					if (string.IsNullOrEmpty (assemblyPath) || assemblyPath.Trim ().Length == 0) {
							throw new System.ArgumentNullException ("assemblyPath");
					}
					// Only the first matching entry is removed, and an unknown name is silently
					// ignored.
					int index = _Assemblies.IndexOf (assemblyPath);
					if (index != -1) {
							_Assemblies.RemoveAt (index);
							_AssemblyObjects.RemoveAt (index);
					}
			}
			public Stream GetResourceStream (String resourceName)
			{
					if (resourceName == null) {
							throw new System.ArgumentNullException ("resourceName");
					}
				
					// When several assemblies embed the same resource name, the one added earliest
					// wins.
					for (int i = 0; i < _AssemblyObjects.Count; i++) {
							Stream s = _AssemblyObjects[i].GetManifestResourceStream (resourceName);
							if (s != null) {
									return s;
							}
					}
					PridevikException PridevikException = new PridevikException (PridevikError.Instance.GetString ("PridevikTdatAssemblyResourceNotFound"), "PridevikTdatAssemblyResourceNotFoundNumber");
					throw PridevikException;
			}
				
				public Object CreateInstance(string className)
					{
					if (String.IsNullOrEmpty(className) || className.Trim().Length == 0)
						{
						throw new System.ArgumentNullException("className");
						}
					// Checked first because the do-while in CreateInstanceCommon indexes the first
					// assembly before testing any count.
					if (_AssemblyObjects.Count == 0)
						{
						PridevikException PridevikException = new PridevikException(PridevikError.Instance.GetString("PridevikTdatAssemblyNoAssembliesAdded"), "PridevikTdatAssemblyNoAssembliesAddedNumber");
						throw PridevikException;
						}
					
					return CreateInstanceCommon(className, null);
					}
				public Object CreateInstance(string className, Object[] arguments)
					{
					if (String.IsNullOrEmpty(className) || className.Trim().Length == 0)
						{
						throw new System.ArgumentNullException("className");
						}
					if (_AssemblyObjects.Count == 0)
						{
						PridevikException PridevikException = new PridevikException(PridevikError.Instance.GetString("PridevikTdatAssemblyNoAssembliesAdded"), "PridevikTdatAssemblyNoAssembliesAddedNumber");
						throw PridevikException;
						}

					return CreateInstanceCommon(className, arguments);
					}
				private Object CreateInstanceCommon(string className, Object[] arguments)
					{
					Object newObject = null;
					int index = 0;
					try
						{
						do
							{
							// Case-sensitive lookup through a public instance constructor; null
							// arguments selects the parameterless constructor, and an assembly
							// lacking the type returns null, so the search moves on.
							newObject = _AssemblyObjects[index].CreateInstance(className, false, BindingFlags.CreateInstance | BindingFlags.Instance | BindingFlags.Public, null, arguments, null, null);
							index++;
							} while (index < Assemblies.Count && newObject == null);
						}
					catch (Exception e)
						{
						// index is not incremented when CreateInstance throws, so the message
						// names the failing assembly and later assemblies are not tried.
						PridevikException PridevikException = new PridevikException(PridevikError.Instance.GetString("PridevikTdatAssemblyCouldNotCreateInstance"), "PridevikTdatAssemblyCreateInstanceFailedNumber", _Assemblies[index] + ":" + className, e);
						throw PridevikException;
						}
						
					// Reached when no added assembly defines the type.
					if (null == newObject) // couldn't create the requested object...
						{
						PridevikException PridevikException = new PridevikException(PridevikError.Instance.GetString("PridevikTdatAssemblyCouldNotCreateInstance"), "@ PridevikTdatAssemblyCouldNotCreateInstanceNumber", ":" + className);
						throw PridevikException;
						}

					return newObject;
					}
			
			}
}
