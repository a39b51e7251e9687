/*
 * Looks up dataset names in a workspace through a cache that is built on first use and keyed by
 * dataset type. On the first lookup, NameExists lists the workspace's tables, its feature classes
 * and the subsets of each feature dataset. AddNames files each name under its type, once by full
 * name and, when the switch-data-workspace flag is set, again by the table part parsed with the
 * workspace's SQL syntax. Cadastral fabrics also add their component tables. DatasetExists is the
 * public entry point: it reduces the name to its table part when short lookup applies, queries the
 * cache, and turns any exception into false.
 */
using System;
using System.Collections.Generic;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoDatabaseExtensions;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.JTX.CommonUtilities.InternalClasses
{
    /// <summary>
    /// Holds, for one dataset type, name-to-object maps that ignore case using the current culture;
    /// the short-name map exists only when the switch flag is set.
    /// </summary>
    internal class DatasetNames
    {
        public Dictionary<string, IDatasetName> FullyQualified { get; private set; }
        public Dictionary<string, IDatasetName> Short { get; private set; }

        public DatasetNames(bool bSwitchDataWorkspace)
        {
            FullyQualified = new Dictionary<string, IDatasetName>(StringComparer.CurrentCultureIgnoreCase);
            if (bSwitchDataWorkspace)
            {
                Short = new Dictionary<string, IDatasetName>(StringComparer.CurrentCultureIgnoreCase);
            }
            else 
            {
                // Short stays null here, so every writer and reader checks m_bSwitchDataWorkspace
                // before touching it.
                Short = null;
            }
        }
    }

    internal class DatasetCache
    {
        private IWorkspace m_pWS;
        private bool m_bSwitchDataWorkspace;
        /// <summary>
        /// Built by the first NameExists call and never cleared, so datasets created later in the
        /// workspace are not seen.
        /// </summary>
        private Dictionary<esriDatasetType, DatasetNames> m_pDatasetNames = new Dictionary<esriDatasetType, DatasetNames>();
 
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pWS"></param>
        public DatasetCache(IWorkspace pWS, bool bSwitchDataWS)
        {
            m_pWS = pWS;
            m_bSwitchDataWorkspace = bSwitchDataWS;
        }

        private bool NameExists(string strNameIn, esriDatasetType eDSType, bool forceFQ, out IDatasetName pNameOut)
        {            
            Dictionary<string, IDatasetName> pCurrentCache = null;
            ISQLSyntax pSQLSyntax = m_pWS as ISQLSyntax;

            //Add Cache Query Here
            if (m_pDatasetNames.Count == 0)
            {
                // A count of zero means the cache is not built yet; a workspace with no datasets
                // keeps it at zero and enumerates again on every lookup.
                IEnumDatasetName pEnumDSName = m_pWS.get_DatasetNames(esriDatasetType.esriDTTable);
                AddNames(pSQLSyntax, pEnumDSName, m_pDatasetNames);

                pEnumDSName = m_pWS.get_DatasetNames(esriDatasetType.esriDTFeatureClass);
                AddNames(pSQLSyntax, pEnumDSName, m_pDatasetNames);

                pEnumDSName = m_pWS.get_DatasetNames(esriDatasetType.esriDTFeatureDataset);
                // Feature datasets themselves are not cached; only the classes inside them are
                // added.
                pEnumDSName.Reset();

                IDatasetName pdsName;
                while ((pdsName = pEnumDSName.Next()) != null)
                {
                    IEnumDatasetName pSubDSEnum = null;
                    try
                    {
                        // Reading subsets can throw for some feature datasets; the exception is
                        // swallowed and that dataset's contents are simply skipped.
                        pSubDSEnum = pdsName.SubsetNames;
                        if (pSubDSEnum != null)
                        {
                            AddNames(pSQLSyntax, pSubDSEnum, m_pDatasetNames);
                        }
                    }
                    catch (Exception)
                    {
                        //this isn't a problem
                    }
                }
            }

            if (m_pDatasetNames.ContainsKey(eDSType))
            {
                // This choice must match DatasetExists, which passes a short table name only when
                // forceFQ is false and the flag is set; otherwise the key is the full name.
                if (!forceFQ && m_bSwitchDataWorkspace)
                {
                    pCurrentCache = m_pDatasetNames[eDSType].Short;
                }
                else
                {
                    pCurrentCache = m_pDatasetNames[eDSType].FullyQualified;
                }
            }

            pNameOut = null;
            // A type with no cached entries leaves pCurrentCache null, so the lookup returns
            // false.
            if (pCurrentCache != null && pCurrentCache.ContainsKey(strNameIn))
            {
                pNameOut = pCurrentCache[strNameIn];
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Returns the live cache rather than a copy, so changes made by callers affect later
        /// lookups.
        /// </summary>
        internal Dictionary<esriDatasetType, DatasetNames> GetDictionary()
        {
            return m_pDatasetNames;
        }

        private void AddNames(ISQLSyntax pSqlSyntax, IEnumDatasetName pEnumDSName, Dictionary<esriDatasetType, DatasetNames> pAllNames)
        {
            // pEnumDS will contain the item names+owner, i.e. GIS.streets
            pEnumDSName.Reset();

            IDatasetName pDSName = null;
            while ((pDSName = pEnumDSName.Next()) != null)
            {
                esriDatasetType eDSType = pDSName.Type;

                DatasetNames pNames;
                if (pAllNames.ContainsKey(eDSType))
                {
                    pNames = pAllNames[eDSType];
                }
                else
                {
                    pNames = new DatasetNames(m_bSwitchDataWorkspace);
                    pAllNames.Add(eDSType, pNames);
                }
 
                if (m_bSwitchDataWorkspace)
                {
                    string strOwner;
                    string strDB;
                    string strTable;
                    // For "GIS.streets" the short key is "streets"; a table of the same name under
                    // another owner maps to the same key.
                    pSqlSyntax.ParseTableName(pDSName.Name, out strOwner, out strDB, out strTable);
                    
                    // When two names share a short key, the first one enumerated wins and later
                    // ones are ignored.
                    if (!pNames.Short.ContainsKey(strTable))
                    {
                        pNames.Short.Add(strTable, pDSName);
                    }
                }

                // Full names are unique per workspace, but a dataset reached twice would still be
                // stored only once.
                if (!pNames.FullyQualified.ContainsKey(pDSName.Name))
                {
                    pNames.FullyQualified.Add(pDSName.Name, pDSName);
                }

                if (eDSType == esriDatasetType.esriDTCadastralFabric)
                {
                    // A cadastral fabric's component tables are not listed by the type
                    // enumerations, so they are collected by opening the fabric.
                    AddCadastralSubtables(pSqlSyntax, pDSName, pAllNames);
                }
            }
        }

        private void AddCadastralSubtables(ISQLSyntax pSqlSyntax, IDatasetName pDatasetName, Dictionary<esriDatasetType, DatasetNames> pAllNames)
        {
            // Opening the name loads the fabric; if the object is not a fabric, nothing more is
            // added.
            ICadastralFabric pCadastralFabric = ((IName)pDatasetName).Open() as ICadastralFabric;
            if (pCadastralFabric == null)
            {
                return;
            }

            // Tries every value of the fabric table enum, and values that give no dataset are
            // skipped.
            foreach (var tableID in Enum.GetValues(typeof(esriCadastralFabricTable)))
            {
                IDataset pSubDS = pCadastralFabric.get_CadastralTable((esriCadastralFabricTable)tableID) as IDataset;
                if (pSubDS != null)
                {
                    DatasetNames pNames = null;
                    // Each sub-table is filed under its own dataset type, such as table or feature
                    // class, not under the fabric's type.
                    if (pAllNames.ContainsKey(pSubDS.Type))
                    {
                        pNames = pAllNames[pSubDS.Type];
                    }
                    else
                    {
                        pNames = new DatasetNames(m_bSwitchDataWorkspace);
                        pAllNames.Add(pSubDS.Type, pNames);
                    }

                    if (m_bSwitchDataWorkspace)
                    {
                        string strOwner;
                        string strDB;
                        string strTable;
                        pSqlSyntax.ParseTableName(pSubDS.Name, out strOwner, out strDB, out strTable);
                        
                        if (!pNames.Short.ContainsKey(strTable))
                        {
                            // The dataset's FullName is stored, so cache values stay name objects
                            // like those from the enumerations.
                            pNames.Short.Add(strTable, (IDatasetName)pSubDS.FullName);
                        }
                    }

                    if (!pNames.FullyQualified.ContainsKey(pSubDS.Name))
                    {
                        pNames.FullyQualified.Add(pSubDS.Name, (IDatasetName)pSubDS.FullName);
                    }
                }
            }
        }

        /// <summary>
        /// Determine if dataset exists.  If return value is true, pNewDSName will 
        /// have the name of the dataset from the Workspace's perspective.
        /// </summary>
        /// <param name="pCurrentWorkspace"></param>
        /// <param name="strFQDSName"></param>
        /// <param name="forceFQ"></param>
        /// <param name="eDSType"></param>
        /// <param name="pNewDSName"></param>
        /// <returns></returns>
        public bool DatasetExists(IWorkspaceName pCurrentWorkspace, string strFQDSName, esriDatasetType eDSType, bool forceFQ, out IDatasetName pNewDSName)
        {
            try
            {
                if (!forceFQ && m_bSwitchDataWorkspace)
                {
                    ISQLSyntax pSQLSyntax;
                    try
                    {
                        // The name is parsed with the caller's workspace syntax; if that workspace
                        // cannot be opened, the cached workspace's syntax is used instead.
                        pSQLSyntax = (ISQLSyntax)(((IName)pCurrentWorkspace).Open() as IWorkspace);
                    }
                    catch (Exception)
                    {
                        pSQLSyntax = (ISQLSyntax)m_pWS;
                    }

                    //Parse the passed in name to get the short name
                    string strOwner;
                    string strDB;
                    string strTable;
                    pSQLSyntax.ParseTableName(strFQDSName, out strOwner, out strDB, out strTable);
                    // forceFQ is false on this path, so NameExists searches the short-name map
                    // with the parsed table part.
                    return NameExists(strTable, eDSType, forceFQ, out pNewDSName);
                }
                else
                {
                    // With forceFQ set or the flag off, the exact string passed in must match a
                    // full name in the cache.
                    return NameExists(strFQDSName, eDSType, forceFQ, out pNewDSName);
                }
            }
            catch (Exception)
            {
                // Any failure, including one while the cache is being built, is reported as not
                // found with a null name.
                pNewDSName = null;
                return false;
            }
        }
    }
}
