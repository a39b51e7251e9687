using JTXUtils = ESRI.ArcGIS.JTX.Utilities;
using System;
using System.IO;
using System.Reflection;

namespace ESRI.ArcGIS.JTX.CommonUtilities
{
    /// <summary>
    /// Provides helper classes for assembly loading.
    /// </summary>
    public static class ReflectionUtilities
    {

        // This field holds the working directory of the assembly that uses this utility.
        // The GetCurrentDirectory method returns the working directory of the assembly
        // that loads the dll, not the working directory of the current assembly.
        private static string strWorkingDir = Directory.GetCurrentDirectory();

        /// <summary>
        /// This method restores the working directory of the current assembly back to its original value.
        /// If the call to restore the working directory gets an exception, it returns with no action.
        /// </summary>
        private static void RestoreWorkingDir()
        {
            // Any failure here, such as a deleted or inaccessible directory, is swallowed so the
            // load still runs under the current directory.
            try
            {
                Directory.SetCurrentDirectory(strWorkingDir);
                System.Environment.CurrentDirectory = strWorkingDir;
            }
            catch (Exception)
            {
                return;
            }

            return;
        }

        /// <summary>
        /// Loads an instance of an assembly from outside the GAC using the full path name to the assembly.
        /// </summary>
        /// <param name="strAssemblyFilePath">The full path of the assembly file to be loaded.</param>
        /// <param name="strFullTypeName">The full type name of the type to create an instance of from the assembly.</param>
        /// <returns>An object created using the typename.</returns>
        /// <remarks>
        /// As of ArcGIS 9.2, COM components are called with spelled out CLSID and InteropServices to
        /// avoid problems with current directory when .NET assemblies call COM components using ProgId.
        /// However, some users might use components which call other components in ProgId style.
        /// Those users may wish to restore the current directory to the working directory of the assembly
        /// utilizing one of the LoadAssembly methods.
        /// </remarks>
        static public object LoadAssemblyFromFile(string strAssemblyFilePath, string strFullTypeName)
        {
            // Restoring first makes a relative strAssemblyFilePath, and the dependencies it probes
            // for, resolve against the directory captured when this class was initialized.
            RestoreWorkingDir();
            Assembly assembly = System.Reflection.Assembly.LoadFrom(strAssemblyFilePath);
            // Type lookup ignores case here. Returns null when the type is not found.
            return assembly.CreateInstance(strFullTypeName, true);
        }

        /// <summary>
        /// Loads an instance of an assembly registered in the GAC using the short name of the assembly and the full type name.
        /// </summary>
        /// <param name="strAssemblyName">The short name of the assembly - should NOT include the ".dll" part of the name.</param>
        /// <param name="strFullTypeName">The full type name of the type to create an instance of from the assembly.</param>
        /// <returns>An object created using the typename.</returns>
        /// <remarks>
        /// As of ArcGIS 9.2, COM components are called with spelled out CLSID and InteropServices to
        /// avoid problems with current directory when .NET assemblies call COM components using ProgId.
        /// However, some users might use components which call other components in ProgId style.
        /// Those users may wish to restore the current directory to the working directory of the assembly
        /// utilizing one of the LoadAssembly methods.
        /// </remarks>
        static public object LoadAssemblyFromGAC(string strAssemblyName, string strFullTypeName)
        {
            RestoreWorkingDir();
            // Throws if the short name cannot be resolved. No file path is accepted here.
            Assembly assembly = System.Reflection.Assembly.Load(strAssemblyName);
            // Unlike the file variant, type lookup here is case-sensitive. Returns null when the
            // type is not found.
            return assembly.CreateInstance(strFullTypeName);
        }

        /// <summary>
        /// Gets the RuntimeAssembly from a loaded assembly.
        /// </summary>
        /// <param name="assemblyPath">Path to an assembly file.</param>
        /// <returns>An instance of <see cref="JTXUtils.RuntimeAssembly"/>.</returns>
        static public JTXUtils.RuntimeAssembly GetRuntimeAssembly(string assemblyPath)
        {
            // LoadFile requires an absolute path and does not restore the working directory. The
            // assembly is loaded without a load context, so its types can differ from the same
            // file loaded through LoadFrom.
            var assembly = Assembly.LoadFile(assemblyPath);
            return new JTXUtils.RuntimeAssembly(assembly);
        }

        /// <summary>
        /// Tests whether an assembly at the specified assemblyFilePath exists and can be loaded.
        /// </summary>
        /// <param name="assemblyPath">The path to the assembly to test.</param>
        /// <returns>True if the assembly file or the strongl named assembly can be loaded, false otherwise or on error.</returns>
        /// <remarks>
        /// As of ArcGIS 9.2, COM components are called with spelled out CLSID and InteropServices to
        /// avoid problems with current directory when .NET assemblies call COM components using ProgId.
        /// However, some users might use components which call other components in ProgId style.
        /// Those users may wish to restore the current directory to the working directory of the assembly
        /// utilizing one of the LoadAssembly methods.
        /// </remarks>
        static public bool IsAssemblyAvailable(string assemblyPath)
        {
            try
            {
                // File.Exists returns false rather than throwing for null, empty or malformed
                // paths, so only an existing file can pass.
                if (File.Exists(assemblyPath))
                {
                    // A successful test leaves the assembly loaded in the process. A relative path
                    // or a non-.NET file throws and is reported as false.
                    Assembly.LoadFile(assemblyPath);
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

    }
}
