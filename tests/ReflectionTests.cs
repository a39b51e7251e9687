/*
 * Tests ReflectionUtilities on three tasks: creating an instance of a named type from an assembly
 * file or from the global assembly cache, and reporting whether an assembly file is available. The
 * third is calling a static method by name through the RuntimeAssembly and RuntimeType wrappers,
 * with Calculator in this test assembly as the target.
 */
using JTXUtils = ESRI.ArcGIS.JTX.Utilities;
using System;
using System.IO;
using System.Xml;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.JTX.CommonUtilities;
using Xunit;

namespace ESRI.ArcGIS.JTX.CommonUtilities.Tests
{
    /// <summary>
    /// A type for the tests to load from this assembly's file.
    /// </summary>
    public static class Calculator
    {
        public static int Twice(int iValue)
        {
            return 2 * iValue;
        }
    }

    public class ReflectionTests
    {
        /// <summary>
        /// Location is the path of this test assembly's own file, so Calculator is loaded from
        /// disk.
        /// </summary>
        private static readonly string m_strTestAssembly = typeof(Calculator).Assembly.Location;

        [Fact]
        public void LoadsTypesAndCallsStaticMethodsOfAnotherAssembly()
        {
            // The type name is passed in lowercase, yet a PropertySetClass instance comes back, so
            // the lookup must ignore case.
            object pSet = ReflectionUtilities.LoadAssemblyFromFile(typeof(PropertySetClass).Assembly.Location, "esri.arcgis.esrisystem.propertysetclass");
            Assert.Equal(typeof(PropertySetClass).FullName, pSet.GetType().FullName);
            Assert.IsType<XmlDocument>(ReflectionUtilities.LoadAssemblyFromGAC("System.Xml", "System.Xml.XmlDocument"));
            Assert.True(ReflectionUtilities.IsAssemblyAvailable(m_strTestAssembly));

            JTXUtils.RuntimeAssembly pAssembly = ReflectionUtilities.GetRuntimeAssembly(m_strTestAssembly);
            Assert.Equal(typeof(Calculator).FullName, pAssembly.GetType(typeof(Calculator).FullName).FullName);
            // CallMethod finds Twice by name and passes 21, returning the boxed 42.
            Assert.Equal(42, pAssembly.GetRuntimeType(typeof(Calculator).FullName).CallMethod("Twice", 21));
        }

        [Fact]
        public void MissingAssemblyFileIsNotAvailable()
        {
            Assert.False(ReflectionUtilities.IsAssemblyAvailable(Path.Combine(Path.GetTempPath(), "no-such-assembly.dll")));
        }

        [Fact]
        public void UnknownMethodNamesTheMethodInTheMessage()
        {
            JTXUtils.RuntimeType pType = ReflectionUtilities.GetRuntimeAssembly(m_strTestAssembly).GetRuntimeType(typeof(Calculator).FullName);
            Exception e = Assert.Throws<Exception>(() => pType.CallMethod("Thrice", 21));
            // The message is the InvalidMethodName resource formatted with the unknown name.
            Assert.Equal(string.Format(Properties.Resources.InvalidMethodName, "Thrice"), e.Message);
            Assert.StartsWith("\"Thrice\" is not a valid method.", e.Message);
        }
    }
}
