using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.JTX.CommonUtilities
{
    /// <summary>
    /// Helpers for ArcObjects system types and COM registration.
    /// </summary>
    public static class SystemUtilities
    {
        /// <summary>
        /// Copies a property set into a dictionary of each property's name and its value as text.
        /// </summary>
        /// <param name="pPropSet">The property set to copy.</param>
        /// <returns>The properties, names compared without case as in the property set.</returns>
        public static Dictionary<string, string> PropertySetToDictionary(IPropertySet pPropSet)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            object names, values;
            pPropSet.GetAllProperties(out names, out values);
            string[] strNames = (string[])names;
            object[] pValues = (object[])values;
            for (int i = 0; i < strNames.Length; i++)
            {
                dict[strNames[i]] = Convert.ToString(pValues[i]);
            }
            return dict;
        }

        /// <summary>
        /// Registers a COM component category: HKEY_CLASSES_ROOT\Component Categories\{CATID} with its description under 409.
        /// </summary>
        /// <param name="strDescription">The category's description.</param>
        /// <param name="pCatID">The category's CATID.</param>
        public static void CreateComponentCategory(string strDescription, UID pCatID)
        {
            using (Microsoft.Win32.RegistryKey pKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("Component Categories\\" + pCatID.Value))
            {
                pKey.SetValue("409", strDescription);
            }
        }
    }
}
