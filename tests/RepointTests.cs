/*
 * Tests MXDUtilities.RepointSource, which moves a map's feature layers and standalone tables to
 * matching datasets of another workspace. Helpers build SQL Server connection property sets and
 * versioned workspaces holding one feature dataset plus an Owners table. They also build a map
 * with a top-level layer, a group layer and a table, and Read lists the datasets the map points
 * at, in order. The tests cover another database or user, layers that must be left alone, and
 * switching the map between versions.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.CommonUtilities;
using Xunit;

namespace ESRI.ArcGIS.JTX.CommonUtilities.Tests
{
    public class RepointTests
    {
        /// <summary>
        /// One string field, NAME, of length 50, shared by every table and feature class the tests
        /// create.
        /// </summary>
        private static readonly IFields m_pFields = new FieldsClass(new FieldClass("NAME", esriFieldType.esriFieldTypeString, 50));
        private readonly JTXDatabaseClass m_pDB = new JTXDatabaseClass(Path.GetTempPath());

        private static IPropertySet Connection(string strHost, string strDatabase, string strUser, params string[] strMore)
        {
            IPropertySet pProps = new PropertySetClass();
            pProps.SetProperty("DBCLIENT", "sqlserver");
            pProps.SetProperty("DB_CONNECTION_PROPERTIES", strHost);
            pProps.SetProperty("DATABASE", strDatabase);
            pProps.SetProperty("AUTHENTICATION_MODE", "DBMS");
            pProps.SetProperty("USER", strUser);
            // The extra arguments are name and value pairs, so strMore must have an even length;
            // an odd length throws IndexOutOfRangeException at strMore[i + 1].
            for (int i = 0; i < strMore.Length; i += 2)
            {
                pProps.SetProperty(strMore[i], strMore[i + 1]);
            }
            return pProps;
        }

        // A database whose feature dataset Land holds the classes, beside the table Owners; each name has the prefix
        private static VersionedWorkspaceClass Database(IPropertySet pProps, string strPrefix, params string[] strClasses)
        {
            VersionedWorkspaceClass pWorkspace = new VersionedWorkspaceClass(pProps, esriConnectionDBMS.esriDBMS_SQLServer);
            foreach (string strClass in strClasses)
            {
                // Every feature class goes into the feature dataset named by the prefix plus
                // "Land", which Open relies on finding.
                pWorkspace.CreateFeatureClass(strPrefix + "Land", strPrefix + strClass, m_pFields);
            }
            pWorkspace.CreateTable(strPrefix + "Owners", m_pFields);
            return pWorkspace;
        }

        // Opens the workspace's table or feature class of that name through its dataset names
        private static object Open(IWorkspace pWorkspace, string strName)
        {
            IEnumDatasetName pTables = pWorkspace.get_DatasetNames(esriDatasetType.esriDTTable);
            // Only the first feature dataset is searched, and one must exist for SubsetNames to be
            // reached. Feature classes outside any dataset are never found here, which is why the
            // Hydrants layer is built directly.
            IEnumDatasetName pClasses = pWorkspace.get_DatasetNames(esriDatasetType.esriDTFeatureDataset).Next().SubsetNames;
            foreach (IEnumDatasetName pNames in new[] { pTables, pClasses })
            {
                for (IDatasetName pName = pNames.Next(); pName != null; pName = pNames.Next())
                {
                    if (pName.Name == strName)
                    {
                        // The first match wins, with tables searched before feature classes. No
                        // match returns null, which Layer and Map pass on as a null class or
                        // table.
                        return ((IName)pName).Open();
                    }
                }
            }
            return null;
        }

        private static FeatureLayerClass Layer(IWorkspace pWorkspace, string strName)
        {
            return new FeatureLayerClass(strName, (IFeatureClass)Open(pWorkspace, strName));
        }

        // A map of Parcels, the group layer Transport holding Roads, and the standalone table Owners
        private static MapClass Map(IWorkspace pWorkspace, string strPrefix)
        {
            MapClass pMap = new MapClass("Job map");
            pMap.AddLayer(Layer(pWorkspace, strPrefix + "Parcels"));
            GroupLayerClass pGroup = new GroupLayerClass("Transport");
            pGroup.Add(Layer(pWorkspace, strPrefix + "Roads"));
            pMap.AddLayer(pGroup);
            pMap.StandaloneTable.Add(new StandaloneTableClass("Owners", (ITable)Open(pWorkspace, strPrefix + "Owners")));
            return pMap;
        }

        // The datasets that the map's connected layers, then its tables, read
        private static List<IDataset> Read(MapClass pMap)
        {
            List<IDataset> pRead = new List<IDataset>();
            for (int i = 0; i < pMap.LayerCount; i++)
            {
                GroupLayerClass pGroup = pMap.get_Layer(i) as GroupLayerClass;
                // A group layer is flattened one level deep; other layers are taken as they are,
                // and each must be a feature layer for the cast below.
                IEnumerable<ILayer> pLayers = pGroup == null ? new[] { pMap.get_Layer(i) } : Enumerable.Range(0, pGroup.Count).Select(pGroup.get_Layer);
                // Layers left without a feature class are skipped, but tables are kept even when
                // null.
                pRead.AddRange(pLayers.Select(p => (IDataset)((IFeatureLayer)p).FeatureClass).Where(p => p != null));
            }
            pRead.AddRange(pMap.StandaloneTable.Select(p => (IDataset)p.Table));
            return pRead;
        }

        [Fact]
        public void RepointsToTheSameTablesOfAnotherDatabase()
        {
            // The old database has Wells and the new one does not. Both the database and the user
            // in the prefix differ, so names must be rebuilt with the new prefix.
            VersionedWorkspaceClass pOld = Database(Connection("host1", "gis", "gis"), "gis.GIS.", "Parcels", "Roads", "Wells");
            VersionedWorkspaceClass pNew = Database(Connection("host2", "gis2", "editor"), "gis2.EDITOR.", "Parcels", "Roads");
            MapClass pMap = Map(pOld, "gis.GIS.");
            FeatureLayerClass pWells = Layer(pOld, "gis.GIS.Wells");
            pMap.AddLayer(pWells);
            // A feature class outside any feature dataset
            pMap.AddLayer(new FeatureLayerClass("Hydrants", pOld.CreateFeatureClass(null, "gis.GIS.Hydrants", m_pFields)));
            // Hydrants sits outside a feature dataset in the new database too, and must still be
            // found.
            pNew.CreateFeatureClass(null, "gis2.EDITOR.Hydrants", m_pFields);

            Assert.True(MXDUtilities.RepointSource(m_pDB, pNew, pMap, true, true, true, true));

            // Wells dropped out of Read because it lost its feature class. The rest keep map
            // order: Parcels, Roads from the group, Hydrants, then the Owners table.
            Assert.Equal(new[] { "gis2.EDITOR.Parcels", "gis2.EDITOR.Roads", "gis2.EDITOR.Hydrants", "gis2.EDITOR.Owners" }, Read(pMap).Select(p => p.Name));
            Assert.All(Read(pMap), p => Assert.Same(pNew, p.Workspace));
            Assert.Null(pWells.FeatureClass);
            // A layer with no match is left without a feature class but keeps its old dataset
            // name.
            Assert.Equal("gis.GIS.Wells", ((IDatasetName)pWells.DataSourceName).Name);
            // With these flags, each repointed dataset appears once in the map's change events, in
            // Read order.
            Assert.Equal(Read(pMap), pMap.ChangeEvents.Select(p => p.Item2));

            // Without switching the data workspace, only the same fully qualified names are looked for
            pMap = Map(pOld, "gis.GIS.");
            Assert.True(MXDUtilities.RepointSource(m_pDB, pNew, pMap, true, false, true, true));
            // Layers without a feature class are skipped by Read, so every entry left, layers and
            // table alike, must be null.
            Assert.All(Read(pMap), Assert.Null);
        }

        [Fact]
        public void SameConnectionHistoricalLocalAndAOILayersAreLeftAlone()
        {
            VersionedWorkspaceClass pNew = Database(Connection("host2", "gis2", "editor"), "gis2.EDITOR.", "Parcels");
            // pSame is a separate workspace whose connection properties equal pNew's; its layer
            // must stay on pSame.
            VersionedWorkspaceClass pSame = Database(Connection("host2", "gis2", "editor"), "gis2.EDITOR.", "Parcels");
            VersionedWorkspaceClass pHistorical = Database(Connection("host1", "gis", "gis", "HISTORICAL_NAME", "Year end"), "gis.GIS.", "Parcels");
            WorkspaceClass pLocal = new WorkspaceClass(new PropertySetClass(), esriWorkspaceType.esriLocalDatabaseWorkspace, esriConnectionDBMS.esriDBMS_Unknown);
            pLocal.CreateFeatureClass("Land", "Parcels", m_pFields);
            MapClass pMap = new MapClass("Job map");
            pMap.AddLayer(Layer(pSame, "gis2.EDITOR.Parcels"));
            pMap.AddLayer(Layer(pHistorical, "gis.GIS.Parcels"));
            pMap.AddLayer(Layer(pLocal, "Parcels"));
            // A layer named like the jobs AOI is left alone, even though its database differs from
            // pNew.
            pMap.AddLayer(new FeatureLayerClass("gis.GIS.JTX_JOBS_AOI", (IFeatureClass)Open(Database(Connection("host1", "gis", "gis"), "gis.GIS.", "Parcels"), "gis.GIS.Parcels")));
            List<IDataset> pBefore = Read(pMap);

            Assert.True(MXDUtilities.RepointSource(m_pDB, pNew, pMap, true, true, true));

            // Read yields the same datasets in the same order, so no layer was repointed.
            Assert.Equal(pBefore, Read(pMap));
        }

        [Fact]
        public void OnlyVersionOrUserDifferent()
        {
            VersionedWorkspaceClass pDefault = Database(Connection("host1", "gis", "gis"), "gis.GIS.", "Parcels", "Roads");
            // pEdit is built from pDefault with the version GIS.Edit.
            VersionedWorkspaceClass pEdit = new VersionedWorkspaceClass(pDefault, "GIS.Edit");
            VersionedWorkspaceClass pOtherUser = Database(Connection("host1", "gis", "editor"), "gis.GIS.", "Parcels", "Roads");
            MapClass pMap = Map(pDefault, "gis.GIS.");

            // With the first flag false, a workspace that differs only by version is not used.
            // With it true the layers move to pEdit, and no change events are raised.
            MXDUtilities.RepointSource(m_pDB, pEdit, pMap, false, true, true);
            Assert.All(Read(pMap), p => Assert.Same(pDefault, p.Workspace));
            MXDUtilities.RepointSource(m_pDB, pEdit, pMap, true, true, true);
            Assert.All(Read(pMap), p => Assert.Same(pEdit, p.Workspace));
            Assert.Empty(pMap.ChangeEvents);

            pMap = Map(pDefault, "gis.GIS.");
            // A different user is repointed even with the first flag false, and the names keep the
            // gis.GIS. prefix because the other user's database uses it.
            MXDUtilities.RepointSource(m_pDB, pOtherUser, pMap, false, true, true);
            Assert.Equal(new[] { "gis.GIS.Parcels", "gis.GIS.Roads", "gis.GIS.Owners" }, Read(pMap).Select(p => p.Name));
            Assert.All(Read(pMap), p => Assert.Same(pOtherUser, p.Workspace));
        }

        [Fact]
        public void SwitchesTheMapToTheWorkspacesVersion()
        {
            VersionedWorkspaceClass pDefault = Database(Connection("host1", "gis", "gis"), "gis.GIS.", "Parcels", "Roads");
            VersionedWorkspaceClass pEdit = new VersionedWorkspaceClass(pDefault, "GIS.Edit");
            MapClass pMap = Map(pDefault, "gis.GIS.");

            // With the third flag false, the whole map moves to pEdit's version and keeps its
            // dataset names, and true reports the switch.
            Assert.True(MXDUtilities.RepointSource(m_pDB, pEdit, pMap, true, true, false));

            Assert.Equal(new[] { "gis.GIS.Parcels", "gis.GIS.Roads", "gis.GIS.Owners" }, Read(pMap).Select(p => p.Name));
            Assert.All(Read(pMap), p => Assert.Same(pEdit, p.Workspace));
        }

        [Fact]
        public void WorkspaceWithoutVersionSwitchesTheMapToTheDefaultVersion()
        {
            VersionedWorkspaceClass pDefault = Database(Connection("host1", "gis", "gis"), "gis.GIS.", "Parcels", "Roads");
            MapClass pMap = Map(new VersionedWorkspaceClass(pDefault, "GIS.Edit"), "gis.GIS.");

            // The map sits on GIS.Edit and the target is pDefault, so the map moves back to the
            // default version's workspace.
            Assert.True(MXDUtilities.RepointSource(m_pDB, pDefault, pMap, true, true, false));

            Assert.All(Read(pMap), p => Assert.Same(pDefault, p.Workspace));
        }

        [Fact]
        public void NoSwitchWithoutVersionedWorkspaceOrLayersOfAnotherVersion()
        {
            VersionedWorkspaceClass pDefault = Database(Connection("host1", "gis", "gis"), "gis.GIS.", "Parcels", "Roads");
            WorkspaceClass pUnversioned = new WorkspaceClass(Connection("host1", "gis", "gis", "VERSION", "GIS.Edit"), esriWorkspaceType.esriRemoteDatabaseWorkspace, esriConnectionDBMS.esriDBMS_SQLServer);
            MapClass pMap = Map(pDefault, "gis.GIS.");

            // pUnversioned carries a VERSION property but is not a versioned workspace, so false
            // is returned. pDefault already matches the map's version, which also gives false.
            Assert.False(MXDUtilities.RepointSource(m_pDB, pUnversioned, pMap, true, true, false));
            Assert.False(MXDUtilities.RepointSource(m_pDB, pDefault, pMap, true, true, false));
            Assert.All(Read(pMap), p => Assert.Same(pDefault, p.Workspace));
        }
    }
}
