// Stand-in for ArcGIS, written for this project: the ESRI.ArcGIS.esriSystem types that the library calls.
// Licensing stays closed: AoInitializeClass reports that no product licence was initialised.

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;

namespace ESRI.ArcGIS.esriSystem
{
    /// <summary>
    /// A set of named values; names are case-insensitive.
    /// </summary>
    public interface IPropertySet
    {
        int Count { get; }
        object GetProperty(string Name);
        void SetProperty(string Name, object Value);
        void GetAllProperties(out object Names, out object Values);
    }

    /// <summary>
    /// A set of named values kept in memory.
    /// </summary>
    public class PropertySetClass : IPropertySet
    {
        private readonly Dictionary<string, object> m_pProperties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The number of properties in the set.
        /// </summary>
        public int Count
        {
            get { return m_pProperties.Count; }
        }

        /// <summary>
        /// The value of the named property; throws COMException when the set does not hold it.
        /// </summary>
        public object GetProperty(string Name)
        {
            object pValue;
            if (!m_pProperties.TryGetValue(Name, out pValue))
            {
                throw new COMException("The property " + Name + " is not in the property set.");
            }
            return pValue;
        }

        /// <summary>
        /// Sets the named property, adding it when the set does not hold it.
        /// </summary>
        public void SetProperty(string Name, object Value)
        {
            m_pProperties[Name] = Value;
        }

        /// <summary>
        /// Gives the names (a string[]) and the values (an object[]) of every property.
        /// </summary>
        public void GetAllProperties(out object Names, out object Values)
        {
            Names = m_pProperties.Keys.ToArray();
            Values = m_pProperties.Values.ToArray();
        }
    }

    /// <summary>
    /// A unique identifier, such as a CLSID or a CATID.
    /// </summary>
    public interface UID
    {
        object Value { get; set; }
    }

    /// <summary>
    /// A unique identifier given as a GUID string.
    /// </summary>
    public class UIDClass : UID
    {
        /// <summary>
        /// The identifier, such as "{55B90903-2384-481e-98A4-E787431E4A49}".
        /// </summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// The name of an object, which opens the object it names.
    /// </summary>
    public interface IName
    {
        object Open();
    }

    /// <summary>
    /// A JSON object.
    /// </summary>
    public interface IJSONObject
    {
        void ParseString(string json);
        bool TryGetValueAsArray(string Name, out IJSONArray Value);
        bool TryGetValueAsString(string Name, out string Value);
    }

    /// <summary>
    /// A JSON array.
    /// </summary>
    public interface IJSONArray
    {
        int Count { get; }
        bool TryGetValueAsObject(int Index, out IJSONObject Value);
        bool TryGetValueAsString(int Index, out string Value);
    }

    /// <summary>
    /// A JSON object, parsed by Newtonsoft.Json; the look-ups answer false when the value is absent or of another kind.
    /// </summary>
    public class JSONObjectClass : IJSONObject
    {
        private JObject m_pObject = new JObject();

        /// <summary>
        /// Reads the object from JSON text.
        /// </summary>
        public void ParseString(string json)
        {
            m_pObject = JObject.Parse(json);
        }

        /// <summary>
        /// The named member when it is an array.
        /// </summary>
        public bool TryGetValueAsArray(string Name, out IJSONArray Value)
        {
            JArray pArray = m_pObject[Name] as JArray;
            Value = pArray == null ? null : new JSONArrayClass(pArray);
            return Value != null;
        }

        /// <summary>
        /// The named member when it is a string.
        /// </summary>
        public bool TryGetValueAsString(string Name, out string Value)
        {
            return TryGetString(m_pObject[Name], out Value);
        }

        internal static bool TryGetString(JToken pToken, out string strValue)
        {
            strValue = pToken != null && pToken.Type == JTokenType.String ? (string)pToken : null;
            return strValue != null;
        }

        private class JSONArrayClass : IJSONArray
        {
            private readonly JArray m_pArray;

            public JSONArrayClass(JArray pArray)
            {
                m_pArray = pArray;
            }

            public int Count
            {
                get { return m_pArray.Count; }
            }

            public bool TryGetValueAsObject(int Index, out IJSONObject Value)
            {
                JObject pObject = m_pArray[Index] as JObject;
                Value = pObject == null ? null : new JSONObjectClass { m_pObject = pObject };
                return Value != null;
            }

            public bool TryGetValueAsString(int Index, out string Value)
            {
                return TryGetString(m_pArray[Index], out Value);
            }
        }
    }

    /// <summary>
    /// The ArcGIS product licences.
    /// </summary>
    public enum esriLicenseProductCode
    {
        esriLicenseProductCodeBasic,
        esriLicenseProductCodeStandard,
        esriLicenseProductCodeAdvanced,
        esriLicenseProductCodeArcServer,
    }

    /// <summary>
    /// Initialises an ArcGIS product licence.
    /// </summary>
    public interface IAoInitialize
    {
        esriLicenseProductCode InitializedProduct();
    }

    /// <summary>
    /// Licence initialisation. No licence can be had here: no product is ever initialised.
    /// </summary>
    public class AoInitializeClass : IAoInitialize
    {
        /// <summary>
        /// Throws COMException, since no product licence was initialised.
        /// </summary>
        public esriLicenseProductCode InitializedProduct()
        {
            throw new COMException("No product license has been initialized.");
        }
    }

    /// <summary>
    /// ArcObjects' own locale. ArcObjects is not here, so there is nothing to set.
    /// </summary>
    public class ArcGISLocaleClass
    {
        /// <summary>
        /// Sets ArcObjects' locale: nothing to do here.
        /// </summary>
        public void SetLocale()
        {
        }

        /// <summary>
        /// Sets ArcObjects' thread locale: nothing to do here.
        /// </summary>
        public void SetThreadLocale()
        {
        }

        /// <summary>
        /// Sets ArcObjects' thread UI locale: nothing to do here.
        /// </summary>
        public void SetThreadUILocale()
        {
        }
    }
}
