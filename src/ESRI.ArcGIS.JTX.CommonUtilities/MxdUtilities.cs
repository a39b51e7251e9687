/*
 * Repoints the layers and standalone tables of ArcMap maps from the enterprise geodatabase
 * connection they use now to a new workspace. RepointAllSources reads a JSON list of per-map
 * exclusions from the job type, indexes it by map name, and runs RepointSource on each map.
 * RepointSource works in one of two modes. In version-only mode it finds the origin version from
 * the map's data and hands the whole map to ChangeDatabaseVersion. Otherwise it walks each layer,
 * recursing into group layers, and each standalone table; IsSameConnection compares their
 * connection properties into a bit mask, and a DatasetCache shared across the map supplies the
 * replacement dataset names, with unresolved items disconnected.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using ESRI.ArcGIS.JTX.CommonUtilities.InternalClasses;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.JTX.CommonUtilities
{
    /// <summary>
    /// Provides helper methods for certain operations related to map documents
    /// </summary>
    public static class MXDUtilities
    {
        /// <summary>
        /// Bit flags that IsSameConnection ORs into a mask, one per property group that differs;
        /// zero means no compared property differs. For example, a different user and a different
        /// version give 0x01 | 0x02 = 3.
        /// </summary>
        private const int MXDCONN_EXCEPTION_NONE = 0;
        private const int MXDCONN_EXCEPTION_USER = 0x01;
        private const int MXDCONN_EXCEPTION_VERSION = 0x02;
        private const int MXDCONN_EXCEPTION_WORKSPACE = 0x04;

        /// <summary>
        /// Treats a property as matching when both dictionaries lack it, or both hold it with equal
        /// strings. String == is ordinal and case-sensitive. A key present on only one side counts
        /// as a mismatch, so a source with a version entry against a destination without one
        /// returns false.
        /// </summary>
        private static bool MatchProperty(Dictionary<string, string> srcDict, Dictionary<string, string> destDict, string strProp)
        {

            if ((!srcDict.ContainsKey(strProp) && !destDict.ContainsKey(strProp)) ||
                       (srcDict.ContainsKey(strProp) && destDict.ContainsKey(strProp) && srcDict[strProp] == destDict[strProp]))
                return true;

            return false;
        }

        /// <summary>
        /// Builds "key=value, " for each pair in enumeration order, keeping the trailing separator;
        /// it is used only for log text. An empty dictionary yields an empty string.
        /// </summary>
        private static string SerializeDictionary(Dictionary<string, string> srcDict)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> kvp in srcDict)
            {
                sb.Append(kvp.Key);
                sb.Append("=");
                sb.Append(kvp.Value);
                sb.Append(", ");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Fills iExceptions with the flag mask instead of returning a value. The converted
        /// dictionaries are compared in three groups, and each group that fails sets one flag:
        /// workspace identity, then authentication mode and user, then version.
        /// </summary>
        private static void IsSameConnection(IJTXDatabase ipDatabase, IPropertySet srcPropSet, IPropertySet destPropSet, out int iExceptions)
        {
            Dictionary<string, string> srcConn = SystemUtilities.PropertySetToDictionary(srcPropSet);
            Dictionary<string, string> destConn = SystemUtilities.PropertySetToDictionary(destPropSet);

            // The out parameter must be assigned before the flags below are ORed into it.
            iExceptions = MXDCONN_EXCEPTION_NONE;

            string strDBConnLog = string.Format("Checking IsSameConnection with SourceConnection: {0} AND DestConnection: {1}", 
                SerializeDictionary(srcConn), SerializeDictionary(destConn));
            ipDatabase.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, strDBConnLog);

            // The direct-connection comparison of DBCLIENT, DBCONN and DATABASE is used only when
            // both sides carry a DBCLIENT entry. If either side lacks it, server, instance and
            // database are compared instead, so a direct connection against a service connection
            // usually sets the workspace flag.
            if (srcConn.ContainsKey(Constants.PROPERTY_DBCLIENT) &&
                destConn.ContainsKey(Constants.PROPERTY_DBCLIENT))
            {
                // Database
                if (!MatchProperty(srcConn, destConn, Constants.PROPERTY_DBCLIENT) ||
                    !MatchProperty(srcConn, destConn, Constants.PROPERTY_DBCONN) ||
                    !MatchProperty(srcConn, destConn, Constants.PROPERTY_DATABASE))
                    iExceptions |= MXDCONN_EXCEPTION_WORKSPACE;
            }
            else
            {
                // Server
                if (!MatchProperty(srcConn, destConn, Constants.PROPERTY_SERVER) ||
                    !MatchProperty(srcConn, destConn, Constants.PROPERTY_INSTANCE) ||
                    !MatchProperty(srcConn, destConn, Constants.PROPERTY_DATABASE))
                    iExceptions |= MXDCONN_EXCEPTION_WORKSPACE;
            }

            // The authentication mode and the user name share one flag, so a change in either one
            // marks the user as different.
            if (!MatchProperty(srcConn, destConn, Constants.PROPERTY_AUTHMODE) ||
                !MatchProperty(srcConn, destConn, Constants.PROPERTY_USER))
                iExceptions |= MXDCONN_EXCEPTION_USER;

            // The version is compared on its own, which lets callers tell a connection that
            // differs only in version (mask exactly 0x02) from one that differs in other ways.
            if (!MatchProperty(srcConn, destConn, Constants.PROPERTY_VERSION))
                iExceptions |= MXDCONN_EXCEPTION_VERSION;

            ipDatabase.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "IsSameConnection returing with Exceptions = " + iExceptions);

            return;
        }

        /// <summary>
        /// Parses the job type's MapRepointDetails JSON, whose "Maps" array holds objects with a
        /// "Name" and optional "Layers" and "Tables" arrays. Each map is then repointed with
        /// bSwitchDataWorkspace set to true, receiving its matching entry or null.
        /// </summary>
        internal static void RepointAllSources(IJTXDatabase2 pDB, IJTXJobType jobType,
            IWorkspace dataWorkspace, IMaps maps,
            bool bChangeVersion, bool bChangeUser, bool bFireEvents)
        {
            pDB.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Getting list of layers to skip");
            ESRI.ArcGIS.esriSystem.IJSONArray mapRepointArray = null;
            string MapRepointList = ((IJTXJobTypeMapDetails)jobType).MapRepointDetails;
            // An empty or missing detail string leaves mapRepointArray null, so no map receives
            // exclusion info.
            if (!string.IsNullOrEmpty(MapRepointList))
            {
                ESRI.ArcGIS.esriSystem.JSONObjectClass json = new ESRI.ArcGIS.esriSystem.JSONObjectClass();
                ((ESRI.ArcGIS.esriSystem.IJSONObject)json).ParseString(MapRepointList);
                ((ESRI.ArcGIS.esriSystem.IJSONObject)json).TryGetValueAsArray("Maps", out mapRepointArray);
            }
            // The index is keyed by exact, case-sensitive map name. If two entries share a name,
            // the indexer assignment keeps the later one.
            Dictionary<string, ESRI.ArcGIS.esriSystem.IJSONObject> dictMapRepointInfo = new Dictionary<string, ESRI.ArcGIS.esriSystem.IJSONObject>();
            if (mapRepointArray != null)
            {
                for (int i = 0; i < mapRepointArray.Count; i++)
                {
                    ESRI.ArcGIS.esriSystem.IJSONObject value = null;
                    if (mapRepointArray != null)
                    {
                        mapRepointArray.TryGetValueAsObject(i, out value);
                    }
                    // Array items that are not objects, or that have no string "Name", are skipped
                    // silently.
                    if (value != null)
                    {
                        string mapName = null;
                        if (value.TryGetValueAsString("Name", out mapName))
                        {
                            dictMapRepointInfo[mapName] = value;
                        }
                    }
                }
            }

            // The map count is read once before the loop, so every map is visited in index order.
            int mapCount = maps.Count;

            pDB.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Looping through maps to change versions...");
            for (int i = 0; i < mapCount; i++)
            {
                pDB.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, string.Format("Map at index {0}...", i.ToString()));

                IMap map = maps.get_Item(i);

                // A map not listed in the configuration gets null info, and then every layer and
                // table in it is considered for repointing.
                RepointSource(pDB, dataWorkspace, map, bChangeVersion, true, bChangeUser, bFireEvents, dictMapRepointInfo.ContainsKey(map.Name) ? dictMapRepointInfo[map.Name] : null);

            }
        }

        /// <summary>
        /// Convenience overload that does not fire change events.
        /// </summary>
        public static bool RepointSource(IJTXDatabase2 database, IWorkspace newWS, IMap map, bool bChangeVersion, bool bSwitchDataWorkspace, bool bChangeUser)
        {
            return RepointSource(database, newWS, map, bChangeVersion, bSwitchDataWorkspace, bChangeUser, false);
        }

        /// <summary>
        /// Convenience overload that has no per-map exclusion info, so nothing is skipped by
        /// configuration.
        /// </summary>
        public static bool RepointSource(IJTXDatabase2 database, IWorkspace newWS, IMap map, bool bChangeVersion, bool bSwitchDataWorkspace, bool bChangeUser, bool bFireEvents)
        {
            return RepointSource(database, newWS, map, bChangeVersion, bSwitchDataWorkspace, bChangeUser, bFireEvents, null);
        }

        /// <summary>
        /// Returns false only in version-only mode, when newWS is not versioned or no origin
        /// version can be found. The full repoint path always returns true, even when individual
        /// layers were skipped or disconnected.
        /// </summary>
        private static bool RepointSource(IJTXDatabase2 database, IWorkspace newWS, IMap map, bool bChangeVersion, bool bSwitchDataWorkspace, bool bChangeUser, bool bFireEvents, ESRI.ArcGIS.esriSystem.IJSONObject mapInfo)
        {
            database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Entering RepointSourceToCurrentVersion...");
            // Version-only mode runs when bChangeUser is false. This branch does not read
            // bChangeVersion, bSwitchDataWorkspace, bFireEvents or mapInfo.
            if (!bChangeUser)
            {
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Performing version repoint only");
                var changeDBVersion = new ChangeDatabaseVersionClass();
                // The destination version can only be looked up through IVersionedWorkspace, so a
                // non-versioned target stops here with no change.
                var newVersionedWorkspace = newWS as IVersionedWorkspace;
                if (newVersionedWorkspace == null)
                {
                    database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Workspace is not a version workspace, not repointing");
                    return false;
                }

                // The origin version comes from the first layer or table whose connection differs
                // from newWS in version alone.
                var origVersion = GetVersionFromMap(database, map, newWS);
                if (origVersion == null)
                {
                    database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Could not determine origin version, not repointing");
                    return false;
                }
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Finding destination version");
                string strVersionName = null;
                // A COMException from the property lookup is swallowed and leaves the name null,
                // which selects the default version below.
                try
                {
                    strVersionName = newWS.ConnectionProperties.GetProperty("VERSION").ToString();
                }
                catch(COMException)
                {
                }
                IVersion newVersion = null;
                // With no VERSION connection property the target is the workspace's default
                // version; otherwise the named version is looked up.
                if (string.IsNullOrEmpty(strVersionName))
                {
                    newVersion = newVersionedWorkspace.DefaultVersion;
                }
                else
                {
                    newVersion = newVersionedWorkspace.FindVersion(strVersionName);
                }

                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, string.Format("About to repoint layers from {0} to {1}", origVersion.VersionName, newVersion.VersionName));
                // The swap from origVersion to newVersion is applied across the whole map in one
                // call, instead of layer by layer.
                changeDBVersion.Execute(origVersion, newVersion, (IBasicMap)map);
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Done repointing layer");

                return true;
            }

            // Full repoint mode: each data source is compared with these connection properties.
            database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Getting workspace connection properties...");
            // Get connection properties of versioned workspace for computing diffs
            var pProps = newWS.ConnectionProperties;

            var featureWorkspace = newWS as IFeatureWorkspace;

            // One cache serves every layer and table of this map, so all lookups into newWS in
            // this pass go through the same object.
            var datasetCache = new DatasetCache(newWS, bSwitchDataWorkspace);

            // Enumerate layers in table of contents
            int layerCount = map.LayerCount;

            database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, string.Format("Map has {0} layers", layerCount.ToString()));
            IDataSourceHelperLayer dataSourceHelper = new ESRI.ArcGIS.Carto.DataSourceHelperClass();
            // Only top-level layers are enumerated here. RepointLayer handles the children of
            // group layers recursively.
            if (layerCount > 0)
            {
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Looping through map document's layers...");
                for (int i = 0; i < layerCount; i++)
                {
                    ILayer layer = map.get_Layer(i);
                    string strLayerName = layer.Name;
                    // The layer is skipped when the last dot-separated part of its name equals
                    // Constants.FEATCLASS_AOI, so qualified and unqualified names both match. For
                    // example, "A.B.C" yields "C" as the part compared.
                    string[] strLayerArray = strLayerName.Split('.');
                    if (strLayerArray.Length == 0 || strLayerArray[strLayerArray.Length - 1] == Constants.FEATCLASS_AOI)
                        continue;

                    database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, string.Format("Repointing layer {0}...", layer.Name));
                    // The map's exclusion object is passed down, and RepointLayer reads its
                    // "Layers" array.
                    RepointLayer(database, datasetCache, layer, featureWorkspace, pProps, bChangeVersion, bChangeUser, map, bFireEvents, dataSourceHelper, mapInfo);
                    database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, string.Format("Finished repointing layer {0}...", layer.Name));
                }
            }

            // Standalone tables are processed after the layers. They use the same cache and the
            // standalone-table interface of the same helper object.
            var tableView =map as IStandaloneTableCollection;
            int tableCount = tableView.StandaloneTableCount;
            database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Looping through standalone tables...");
            IDataSourceHelperStandaloneTable dataSourceHelperSA = dataSourceHelper as IDataSourceHelperStandaloneTable;
            for (int i = 0; i < tableCount; i++)
            {
                IStandaloneTable table = tableView.StandaloneTable[i];
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, string.Format("Repointing table {0}...", table.Name));
                RepointTable(database, datasetCache, table, featureWorkspace, pProps, bChangeVersion, bChangeUser, map, bFireEvents, dataSourceHelperSA, mapInfo);
            }

            // The cache contents are dumped only when the configured log level is at least
            // verboseAlways.
            if(JTXUtilities.GetJTXLogLevel() >= msgVerbosity.verboseAlways)
                LogDatasetCache(database, datasetCache);

            return true;
        }

        /// <summary>
        /// Writes one header per dataset type key, using the esriDatasetType enum name, followed by
        /// each fully qualified key paired with its dataset's Name.
        /// </summary>
        private static void LogDatasetCache(IJTXDatabase database, DatasetCache datasetCache)
        {
            database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "About to output dataset cache");
            foreach (var entry in datasetCache.GetDictionary())
            {
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, string.Format("---{0}---", Enum.GetName(typeof(esriDatasetType), entry.Key)));

                foreach (var dataset in entry.Value.FullyQualified)
                {
                    database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, string.Format("{0}, {1} ", dataset.Key, dataset.Value.Name));
                }
            }

            database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "End of dataset cache");
        }

        /// <summary>
        /// Searches layers first and standalone tables second for a dataset whose workspace differs
        /// from newWS only by version. That workspace is cast to IVersion, and null is returned
        /// when nothing qualifies.
        /// </summary>
        private static IVersion GetVersionFromMap(IJTXDatabase2 database, IMap map, IWorkspace newWS)
        {
            IWorkspace origWorkspace = null;
            IVersion vOrigVersion = null;
            if (map.LayerCount > 0)
            {
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Looping through map document's layers to find origin version...");
                // The loop stops at the first hit, so table-of-contents order decides which origin
                // version wins when several exist.
                for (int i = 0; i < map.LayerCount; i++)
                {
                    ILayer layer = map.get_Layer(i);
                    origWorkspace = FindOriginWorkspace(database, layer, newWS.ConnectionProperties);
                    if (origWorkspace != null)
                        break;
                }
            }

            // Tables are checked only when no layer, including nested sublayers, produced a match.
            if (origWorkspace == null)
            {
                var tableView = map as IStandaloneTableCollection;
                int tableCount = tableView.StandaloneTableCount;
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Looping through standalone tables to find origin version...");
                for (int i = 0; i < tableCount; i++)
                {
                    IStandaloneTable table = tableView.StandaloneTable[i];
                    database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, string.Format("Repointing table {0}...", table.Name));
                    var dataset = table.Table as IDataset;
                    if (HasVersionException(database, dataset, newWS.ConnectionProperties))
                    {
                        origWorkspace = dataset.Workspace;
                        break;
                    }
                }
            }

            if (origWorkspace != null)
            {
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Found origin workspace");
                // The found workspace is used directly as the origin version object.
                vOrigVersion = origWorkspace as IVersion;
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Origin workspace is using version " + vOrigVersion.VersionName);
            }

            return vOrigVersion;
        }

        /// <summary>
        /// Returns the workspace of the first dataset, found depth-first, whose connection differs
        /// from pPropSet only by version. Basemap group layers are not searched. Feature, topology
        /// and cadastral fabric layers supply a dataset, and any other layer type yields null.
        /// </summary>
        private static IWorkspace FindOriginWorkspace(IJTXDatabase database, ILayer layer, IPropertySet pPropSet)
        {
            IDataset dataset = null;
            if (layer is IGroupLayer)
            {
                if (layer is IBasemapLayer)
                {
                    database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Group layer " + layer.Name + " is also a basemap layer");
                    return null;
                }
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Recusively handling composite layer...");
                ICompositeLayer compLayer = (layer as ICompositeLayer);
                int layerCount = compLayer.Count;
                for (int i = 0; i < layerCount; i++)
                {

                    ILayer subLyr = compLayer.get_Layer(i);
                    // The first nested match returns at once, and the remaining sublayers are not
                    // examined.
                    IWorkspace origWorkspace = FindOriginWorkspace(database, subLyr, pPropSet);
                    if (origWorkspace != null)
                        return origWorkspace;
                }
            }
            else if (layer is IFeatureLayer)
            {
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Layer is feature layer...");
                IFeatureLayer featLayer = layer as IFeatureLayer;
                dataset = featLayer.FeatureClass as IDataset;
            }
            else if (layer is ITopologyLayer)
            {
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Layer is topology...");
                ITopologyLayer topLayer = layer as ITopologyLayer;
                dataset = topLayer.Topology as IDataset;
            }
            else if (layer is ICadastralFabricLayer)
            {
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Layer is cadastral fabric...");
                ICadastralFabricLayer fabricLayer = layer as ICadastralFabricLayer;
                dataset = fabricLayer.CadastralFabric as IDataset;
            }

            // A group layer with no matching child falls through here with a null dataset and
            // returns null.
            if (dataset != null && HasVersionException(database, dataset, pPropSet))
                return dataset.Workspace;

            return null;
        }

        /// <summary>
        /// Returns true only for a remote database workspace whose mask is exactly the version
        /// flag: same workspace and user, different version. A mask of 3 (user and version) or 0
        /// (identical) gives false.
        /// </summary>
        private static bool HasVersionException(IJTXDatabase database, IDataset origDataset, IPropertySet pNewPropSet)
        {
            database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Extracting out feature class and original dataset workspace...");

            if (origDataset == null)
            {
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Dataset is null...");
                return false;
            }

            // A null dataset or a non-remote workspace returns false before any connection
            // comparison, so file and personal data never count as an origin.
            IWorkspace origWorkspace = origDataset.Workspace;

            if (origWorkspace == null || origWorkspace.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace)
            {
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Ignoring this feature layer because it not from a remote workspace...");
                return false;
            }

            database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "It's a remote workspace...");

            var propSet = origWorkspace.ConnectionProperties;
            int iExceptions = MXDCONN_EXCEPTION_NONE;
            IsSameConnection(database, propSet, pNewPropSet, out iExceptions);

            if (iExceptions == MXDCONN_EXCEPTION_VERSION)
                return true;

            return false;
        }

        /// <summary>
        /// Decides, for one layer, whether and how to swap its data source. It recurses through
        /// group layers, skips non-data, non-remote, historical and configured layers, and compares
        /// connections. It then replaces the source with the cache's match or disconnects the
        /// layer.
        /// </summary>
        private static void RepointLayer(IJTXDatabase database, 
            DatasetCache datasetCache, 
            ILayer layer, 
            IFeatureWorkspace newFeatureWS,
            IPropertySet newWSPropSet,
            bool bChangeVersion,
            bool bChangeUser, 
            IMap pMap,
            bool bFireEvents,
            IDataSourceHelperLayer dataSourceHelper, 
            ESRI.ArcGIS.esriSystem.IJSONObject layerRepointInfo)
        {
            database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Entering RepointLayer for " + layer.Name);

            // layerRepointInfo is a map entry or a group-layer entry. Its "Layers" array holds
            // strings naming layers to leave alone, or objects with a "Name" and their own nested
            // "Layers" for group layers.
            ESRI.ArcGIS.esriSystem.IJSONArray layerRepointArray = null;
            if (layerRepointInfo != null)
            {
                layerRepointInfo.TryGetValueAsArray("Layers", out layerRepointArray);
            }

            // Group layers are never repointed themselves; only their children are, and basemap
            // groups are left untouched.
            if (layer is IGroupLayer)
            {
                if (layer is IBasemapLayer)
                {
                    database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Group layer " + layer.Name + " is also a basemap layer");
                    return;
                }
                // The first object entry whose Name matches the group layer, ignoring case,
                // becomes the exclusion info for every child. If there is none, children get null
                // and nothing beneath the group is excluded.
                ESRI.ArcGIS.esriSystem.IJSONObject subRepointInfo = null;
                if (layerRepointArray != null)
                {
                    for (int i = 0; i < layerRepointArray.Count; i++)
                    {
                        string strName = null;
                        ESRI.ArcGIS.esriSystem.IJSONObject jsonDict = null;
                        layerRepointArray.TryGetValueAsObject(i, out jsonDict);
                        if (jsonDict != null && jsonDict.TryGetValueAsString("Name", out strName) && strName.Equals(layer.Name, StringComparison.CurrentCultureIgnoreCase))
                        {

                            string strMsg = layer.Name + " contains sublayers which are set to not repoint";
                            database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, strMsg);
                            subRepointInfo = jsonDict;
                            break;
                        }

                    }
                }
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Recusively handling composite layer...");
                ICompositeLayer compLayer = (layer as ICompositeLayer);
                int layerCount = compLayer.Count;
                for (int i = 0; i < layerCount; i++)
                {
                    ILayer subLyr = compLayer.get_Layer(i);
                    RepointLayer(database, datasetCache, subLyr, newFeatureWS, newWSPropSet, bChangeVersion, bChangeUser, pMap, bFireEvents, dataSourceHelper, subRepointInfo);
                }
                return;
            }
            // Layers that do not expose a data source name have nothing to repoint.
            var dataLayer = layer as IDataLayer;
            if (dataLayer == null)
                return;

            var origDatasetName = dataLayer.DataSourceName as IDatasetName;
            if (origDatasetName == null)
            {
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Ignoring this dataset because it is null");
                return;
            }

            var workspaceName = origDatasetName.WorkspaceName;

            // Only layers whose source is a remote database workspace are repointed. Local and
            // file data keeps its current source.
            if (workspaceName == null || workspaceName.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace)
            {
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Ignoring this dataset because it not from a remote workspace...");
                return;
            }

            database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "It's a remote workspace...");

            IPropertySet propSet = workspaceName.ConnectionProperties;
            object keys, values;

            // Any connection key equal to the historical timestamp or historical name constant
            // marks a historical connection, and such layers are left as they are. The loop
            // direction makes no difference to the result.
            propSet.GetAllProperties(out keys, out values);
            string[] keyArray = (string[])keys;
            for (int i = keyArray.Length - 1; i >= 0; i--)
            {
                if (keyArray[i] == Constants.PROPERTY_HISTORICAL_TIMESTAMP || keyArray[i] == Constants.PROPERTY_HISTORICAL_NAME)
                {
                        database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Ignoring this dataset because it is from a historical workspace...");
                        return;
                }
            }

            // Only string entries are matched here, compared to the layer name ignoring case.
            // Object entries describe group layers and were used above.
            if (layerRepointArray != null)
            {
                for (int i = 0; i < layerRepointArray.Count; i++)
                {
                    string strName = null;
                    if (layerRepointArray.TryGetValueAsString(i, out strName) && strName.Equals(layer.Name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Layer is set to not be repointed in configuration");
                        return;
                    }

                }
            }
            int iExceptions = MXDCONN_EXCEPTION_NONE;
            IsSameConnection(database, propSet, newWSPropSet, out iExceptions);
            // A zero mask means the layer already uses the target connection.
            if (iExceptions == MXDCONN_EXCEPTION_NONE)
            {
                // Workspaces are already the same
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "No need to repoint this dataset...");
                return;
            }

            IDatasetName pNewDatasetName = null;
            bool bWorkspaceOnly = false;
            // When the workspace flag is set, a full cache lookup is done regardless of the flags.
            // Otherwise only user or version differ, and the layer is repointed only if the caller
            // asked to change the part that differs. For example, mask 2 with bChangeVersion false
            // and bChangeUser true returns here with no change. Mask 6 has the workspace flag set
            // and proceeds to a full lookup.
            if ((iExceptions & MXDCONN_EXCEPTION_WORKSPACE) != MXDCONN_EXCEPTION_WORKSPACE)
            {
                if ((bChangeUser && (iExceptions & MXDCONN_EXCEPTION_USER) == MXDCONN_EXCEPTION_USER) ||
                    (bChangeVersion && (iExceptions & MXDCONN_EXCEPTION_VERSION) == MXDCONN_EXCEPTION_VERSION))
                {
                    // Same instance (server) & DB (database name), I need to change the version
                    database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Simple repoint, using the fully qualified dataset cache.");

                    // Passed to the cache to select the lookup used when only the user or version
                    // differs.
                    bWorkspaceOnly = true;
                }
                else
                {
                    database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "You selected the NoChangeVersion LaunchArcMap argument...");
                    return;
                }
            }

            database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Checking whether or not the dataset exists in the dataset cache...");
            // The cache is asked with the original workspace name, dataset name and type. On
            // success pNewDatasetName is the name to swap in.
            if (datasetCache.DatasetExists(workspaceName, origDatasetName.Name, origDatasetName.Type, bWorkspaceOnly, out pNewDatasetName))
            {
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Dataset exists in the cache");

                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Repointing the dataset to the new workspace...");
                // The feature class is captured before the swap so the change event can report
                // both the old and the new class.
                IFeatureClass featClass = null;
                IFeatureLayer featLayer = layer as IFeatureLayer;
                if (featLayer != null)
                {
                    featClass = featLayer.FeatureClass;
                }

                // A COMException from ReplaceName is logged, the layer is disconnected, and
                // processing continues with the remaining layers.
                try
                {
                    // Repoint layer to new dataset
                    dataSourceHelper.ReplaceName(layer, pNewDatasetName as IName, true);
                }
                catch (COMException e)
                {
                    database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Failed to repoint layer " + layer.Name + " due to error " + e.Message);
                    DisconnectLayer(layer as IDataLayer2);
                }

                // The event fires only when requested and the layer is a feature layer that had a
                // class. featLayer.FeatureClass is read again after the swap to supply the new
                // class.
                if (bFireEvents && featClass != null && featLayer != null)
                {
                    // Notify controls (ToC) that feature class has changed and it may need to alter renderer
                    IMapAdmin2 mapAdmin = (IMapAdmin2)pMap;
                    database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_SEND_NOTIFICATION_MESSAGES, "Firing ChangeFeatureClass event");
                    mapAdmin.FireChangeFeatureClass(featClass, featLayer.FeatureClass);
                    database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_SEND_NOTIFICATION_MESSAGES, "Done firing event");
                }
            }
            else
            {
                // Data doesn't exist in the cache, skip it for now. Cannot repoint, dataset does not exist
                database.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Data doesn't exist in the cache. Skipping...");
                // A dataset missing from the cache cannot be repointed, so the layer is
                // disconnected from its old source.
                DisconnectLayer(layer as IDataLayer2);
            }
        }

        /// <summary>
        /// Same decision sequence as RepointLayer, applied to a standalone table. It takes the
        /// table's dataset FullName, reads exclusions from the "Tables" array, and fires
        /// ChangeTable instead of ChangeFeatureClass.
        /// </summary>
        private static void RepointTable(IJTXDatabase jtxDatabase, 
            DatasetCache datasetCache,
            IStandaloneTable table,
            IFeatureWorkspace newFeatureWS,
            IPropertySet newWSPropSet,
            bool bChangeVersion, 
            bool bChangeUser,
            IMap pMap,
            bool bFireEvents,
            IDataSourceHelperStandaloneTable dataSourceHelperSA, 
            ESRI.ArcGIS.esriSystem.IJSONObject tableRepointInfo)
        {
            jtxDatabase.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Entering RepointTable for standalone table " + table.Name);
            IDataset pOrigDataset = table.Table as IDataset;
            // A table whose underlying table is not an IDataset is left unchanged.
            if (pOrigDataset == null)
            {
                jtxDatabase.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Ignoring Table layer because the table is null...");
                return;
            }

            IDatasetName pOrigDatasetName = pOrigDataset.FullName as IDatasetName;
            IWorkspaceName pOrigWorkspaceName = pOrigDatasetName.WorkspaceName;

            IDataset pNewWSDS = (IDataset)newFeatureWS;
            IName pNewWSName = pNewWSDS.FullName;
            if (pOrigWorkspaceName == null || pOrigWorkspaceName.Type != esriWorkspaceType.esriRemoteDatabaseWorkspace)
            {
                jtxDatabase.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Ignoring table because it is not from a remote workspace...");
                return;
            }

            IPropertySet propSet = pOrigWorkspaceName.ConnectionProperties;
            object keys, values;

            propSet.GetAllProperties(out keys, out values);
            string[] keyArray = (string[])keys;
            // A historical connection, found by the same key test as for layers, leaves the table
            // on its current source.
            for (int i = keyArray.Length - 1; i >= 0; i--)
            {
                if (keyArray[i] == Constants.PROPERTY_HISTORICAL_TIMESTAMP || keyArray[i] == Constants.PROPERTY_HISTORICAL_NAME)
                {
                        jtxDatabase.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Ignoring this standalone table because it is from a historical workspace...");
                        return;
                }
            }


            ESRI.ArcGIS.esriSystem.IJSONArray tableRepointArray = null;
            if (tableRepointInfo != null)
            {
                tableRepointInfo.TryGetValueAsArray("Tables", out tableRepointArray);
            }
            // Table exclusions are plain names, matched ignoring case. Nested objects are not
            // considered for tables.
            if (tableRepointArray != null)
            {
                for (int i = 0; i < tableRepointArray.Count; i++)
                {
                    string strName = null;
                    if (tableRepointArray.TryGetValueAsString(i, out strName) && strName.Equals(table.Name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        jtxDatabase.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Table is set to not be repointed in configuration");
                        return;
                    }

                }
            }

            int iExceptions = MXDCONN_EXCEPTION_NONE;
            IsSameConnection(jtxDatabase, propSet, newWSPropSet, out iExceptions);
            // A zero mask means the table already uses the target connection.
            if (iExceptions == MXDCONN_EXCEPTION_NONE)
            {
                jtxDatabase.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "No need to repoint this table...");
                return;
            }

            bool bWorkspaceOnly = false;
            // Same flag rules as for layers. A workspace difference always proceeds, while a
            // user-only or version-only difference proceeds only if the caller asked for that
            // change.
            if ((iExceptions & MXDCONN_EXCEPTION_WORKSPACE) != MXDCONN_EXCEPTION_WORKSPACE)
            {
                if ((bChangeUser && (iExceptions & MXDCONN_EXCEPTION_USER) == MXDCONN_EXCEPTION_USER) ||
                    (bChangeVersion && (iExceptions & MXDCONN_EXCEPTION_VERSION) == MXDCONN_EXCEPTION_VERSION))
                {
                    // Same instance (server) & DB (database name), I need to change the version
                    jtxDatabase.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Simple repoint, using the fully qualified dataset cache.");

                    bWorkspaceOnly = true;
                }
                else
                {
                    jtxDatabase.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "You selected the NoChangeVersion LaunchArcMap argument...");
                    return;
                }
            }

            IDatasetName pNewDatasetName = null;
            jtxDatabase.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Checking whether or not the dataset exists in the dataset cache...");
            // On success pNewDatasetName holds the replacement table name from the shared cache.
            if (datasetCache.DatasetExists(pOrigWorkspaceName, pOrigDatasetName.Name, pOrigDatasetName.Type, bWorkspaceOnly, out pNewDatasetName))
            {
                jtxDatabase.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Table dataset exists in the cache...");
                jtxDatabase.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Repointing the table...");
                // Repoint table to new dataset
                try
                {
                    // A COMException here is logged and the table is disconnected, and the
                    // remaining tables are still processed.
                    dataSourceHelperSA.ReplaceName(table, pNewDatasetName as IName, true);
                }
                catch (COMException e)
                {
                    jtxDatabase.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Failed to repoint table " + table.Name + " due to error " + e.Message);
                    DisconnectLayer(table as IDataLayer2);
                }

                if (bFireEvents && table != null)
                {
                    // Notify controls (ToC) that table has changed and it may need to alter renderer
                    IMapAdmin2 mapAdmin = (IMapAdmin2)pMap;
                    jtxDatabase.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_SEND_NOTIFICATION_MESSAGES, "Firing ChangeTable event");
                    // The event reports the table captured before the swap as the old table and
                    // table.Table as the current one.
                    mapAdmin.FireChangeTable(pOrigDataset as ITable, table.Table);
                    jtxDatabase.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_SEND_NOTIFICATION_MESSAGES, "Done firing event");
                }
            }
            else
            {
                // Data doesn't exist in the cache, skip it for now. Cannot repoint, dataset does not exist
                jtxDatabase.LogMessage(msgVerbosity.verboseAlways, Constants.EVENTLOGID_INITIALIZE_ERROR, "Data doesn't exist in the cache. Skipping...");
                // A table with no match in the cache is disconnected.
                DisconnectLayer(table as IDataLayer2);
            }
        }

        /// <summary>
        /// First tries IDataLayer2.Disconnect. If the argument is null or that call throws, it
        /// falls back to clearing the feature class or table reference. Returns true when either
        /// step succeeds, and false for other types, null input, or a failure in the fallback.
        /// Exceptions are swallowed.
        /// </summary>
        private static bool DisconnectLayer(IDataLayer2 layer)
        {
            try
            {
                if (layer != null)
                {
                    layer.Disconnect();
                    return true;
                }
            }
            catch { }

            try
            {
                // A null layer matches neither type test, so it reaches the else branch and
                // returns false.
                if (layer is IFeatureLayer)
                    (layer as IFeatureLayer).FeatureClass = null;
                else if (layer is IStandaloneTable)
                    (layer as IStandaloneTable).Table = null;
                else
                    return false;

                return true;
            }
            catch { }

            return false;
        }

    }
}
