// Stand-in for ArcGIS, written for this project: the ESRI.ArcGIS.Carto types that the library calls.
// A map holds layers and standalone tables in order; the change events it is told to fire are kept for a caller to read.

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoDatabaseExtensions;

namespace ESRI.ArcGIS.Carto
{
    public interface ILayer
    {
        string Name { get; }
    }

    public interface IGroupLayer
    {
    }

    public interface IBasemapLayer
    {
    }

    public interface ICompositeLayer
    {
        int Count { get; }
        ILayer get_Layer(int Index);
    }

    public interface IFeatureLayer
    {
        IFeatureClass FeatureClass { get; set; }
    }

    public interface IDataLayer
    {
        IName DataSourceName { get; }
    }

    public interface IDataLayer2 : IDataLayer
    {
        void Disconnect();
    }

    public interface ITopologyLayer
    {
        ITopology Topology { get; }
    }

    public interface ICadastralFabricLayer
    {
        ICadastralFabric CadastralFabric { get; }
    }

    public interface IStandaloneTable
    {
        string Name { get; }
        ITable Table { get; set; }
    }

    public interface IStandaloneTableCollection
    {
        int StandaloneTableCount { get; }
        IList<IStandaloneTable> StandaloneTable { get; }
    }

    public interface IBasicMap
    {
        int LayerCount { get; }
        ILayer get_Layer(int Index);
    }

    public interface IMap : IBasicMap
    {
        string Name { get; }
    }

    public interface IMaps
    {
        int Count { get; }
        IMap get_Item(int Index);
    }

    public interface IMapAdmin2
    {
        void FireChangeFeatureClass(IFeatureClass oldClass, IFeatureClass newClass);
        void FireChangeTable(ITable oldTable, ITable newTable);
    }

    public interface IDataSourceHelperLayer
    {
        void ReplaceName(ILayer Layer, IName newName, bool bForce);
    }

    public interface IDataSourceHelperStandaloneTable
    {
        void ReplaceName(IStandaloneTable Table, IName newName, bool bForce);
    }

    /// <summary>
    /// A map: its layers and standalone tables, in order.
    /// </summary>
    public class MapClass : IMap, IStandaloneTableCollection, IMapAdmin2
    {
        private readonly List<ILayer> m_pLayers = new List<ILayer>();

        /// <summary>
        /// Makes an empty map of the given name.
        /// </summary>
        public MapClass(string strName)
        {
            Name = strName;
            StandaloneTable = new List<IStandaloneTable>();
            ChangeEvents = new List<Tuple<object, object>>();
        }

        /// <summary>
        /// The map's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Adds a layer at the end of the map.
        /// </summary>
        public void AddLayer(ILayer pLayer)
        {
            m_pLayers.Add(pLayer);
        }

        /// <summary>
        /// The number of top-level layers.
        /// </summary>
        public int LayerCount
        {
            get { return m_pLayers.Count; }
        }

        /// <summary>
        /// The top-level layer at the index.
        /// </summary>
        public ILayer get_Layer(int Index)
        {
            return m_pLayers[Index];
        }

        /// <summary>
        /// The number of standalone tables.
        /// </summary>
        public int StandaloneTableCount
        {
            get { return StandaloneTable.Count; }
        }

        /// <summary>
        /// The standalone tables; a caller adds to it.
        /// </summary>
        public IList<IStandaloneTable> StandaloneTable { get; private set; }

        /// <summary>
        /// The change events fired, each as the old and the new feature class or table.
        /// </summary>
        public List<Tuple<object, object>> ChangeEvents { get; private set; }

        /// <summary>
        /// Tells the map that a layer's feature class has changed.
        /// </summary>
        public void FireChangeFeatureClass(IFeatureClass oldClass, IFeatureClass newClass)
        {
            ChangeEvents.Add(Tuple.Create<object, object>(oldClass, newClass));
        }

        /// <summary>
        /// Tells the map that a standalone table's table has changed.
        /// </summary>
        public void FireChangeTable(ITable oldTable, ITable newTable)
        {
            ChangeEvents.Add(Tuple.Create<object, object>(oldTable, newTable));
        }
    }

    /// <summary>
    /// A layer that draws a feature class. Its data source name is the class's name, kept after Disconnect.
    /// </summary>
    public class FeatureLayerClass : ILayer, IFeatureLayer, IDataLayer2
    {
        private IFeatureClass m_pFeatureClass;

        /// <summary>
        /// Makes a layer of the given name over the feature class.
        /// </summary>
        public FeatureLayerClass(string strName, IFeatureClass pFeatureClass)
        {
            Name = strName;
            FeatureClass = pFeatureClass;
        }

        /// <summary>
        /// The layer's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The feature class the layer reads; null when disconnected.
        /// </summary>
        public IFeatureClass FeatureClass
        {
            get
            {
                return m_pFeatureClass;
            }
            set
            {
                m_pFeatureClass = value;
                if (value != null)
                {
                    DataSourceName = ((IDataset)value).FullName;
                }
            }
        }

        /// <summary>
        /// The name of the feature class the layer reads, or last read.
        /// </summary>
        public IName DataSourceName { get; private set; }

        /// <summary>
        /// Stops reading the feature class.
        /// </summary>
        public void Disconnect()
        {
            m_pFeatureClass = null;
        }
    }

    /// <summary>
    /// A layer that holds other layers.
    /// </summary>
    public class GroupLayerClass : ILayer, IGroupLayer, ICompositeLayer
    {
        private readonly List<ILayer> m_pLayers = new List<ILayer>();

        /// <summary>
        /// Makes an empty group layer of the given name.
        /// </summary>
        public GroupLayerClass(string strName)
        {
            Name = strName;
        }

        /// <summary>
        /// The layer's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Adds a layer to the group.
        /// </summary>
        public void Add(ILayer pLayer)
        {
            m_pLayers.Add(pLayer);
        }

        /// <summary>
        /// The number of layers in the group.
        /// </summary>
        public int Count
        {
            get { return m_pLayers.Count; }
        }

        /// <summary>
        /// The layer at the index.
        /// </summary>
        public ILayer get_Layer(int Index)
        {
            return m_pLayers[Index];
        }
    }

    /// <summary>
    /// A table shown in a map. Its data source name is the table's name, kept after Disconnect.
    /// </summary>
    public class StandaloneTableClass : IStandaloneTable, IDataLayer2
    {
        private ITable m_pTable;

        /// <summary>
        /// Makes a standalone table of the given name over the table.
        /// </summary>
        public StandaloneTableClass(string strName, ITable pTable)
        {
            Name = strName;
            Table = pTable;
        }

        /// <summary>
        /// The standalone table's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The table it reads; null when disconnected.
        /// </summary>
        public ITable Table
        {
            get
            {
                return m_pTable;
            }
            set
            {
                m_pTable = value;
                if (value != null)
                {
                    DataSourceName = ((IDataset)value).FullName;
                }
            }
        }

        /// <summary>
        /// The name of the table it reads, or last read.
        /// </summary>
        public IName DataSourceName { get; private set; }

        /// <summary>
        /// Stops reading the table.
        /// </summary>
        public void Disconnect()
        {
            m_pTable = null;
        }
    }

    /// <summary>
    /// Points layers and standalone tables at other data sources.
    /// </summary>
    public class DataSourceHelperClass : IDataSourceHelperLayer, IDataSourceHelperStandaloneTable
    {
        /// <summary>
        /// Opens the name and points the feature layer at that feature class.
        /// </summary>
        public void ReplaceName(ILayer Layer, IName newName, bool bForce)
        {
            IFeatureLayer pFeatureLayer = Layer as IFeatureLayer;
            IFeatureClass pFeatureClass = newName.Open() as IFeatureClass;
            if (pFeatureLayer == null || pFeatureClass == null)
            {
                throw new COMException("The layer can't read this data source.");
            }
            pFeatureLayer.FeatureClass = pFeatureClass;
        }

        /// <summary>
        /// Opens the name and points the standalone table at that table.
        /// </summary>
        public void ReplaceName(IStandaloneTable Table, IName newName, bool bForce)
        {
            ITable pTable = newName.Open() as ITable;
            if (pTable == null)
            {
                throw new COMException("The table can't read this data source.");
            }
            Table.Table = pTable;
        }
    }

    /// <summary>
    /// Moves a map from one version of a geodatabase to another.
    /// </summary>
    public class ChangeDatabaseVersionClass
    {
        /// <summary>
        /// Every layer and standalone table of the map that reads from the old version then reads the same-named dataset of the new one.
        /// </summary>
        public void Execute(IVersion pOldVersion, IVersion pNewVersion, IBasicMap pMap)
        {
            WorkspaceClass pNewWorkspace = (WorkspaceClass)pNewVersion;
            for (int i = 0; i < pMap.LayerCount; i++)
            {
                ChangeLayer(pMap.get_Layer(i), pOldVersion, pNewWorkspace);
            }
            foreach (IStandaloneTable pTable in ((IStandaloneTableCollection)pMap).StandaloneTable)
            {
                IDataset pDataset = pTable.Table as IDataset;
                if (pDataset != null && pDataset.Workspace == pOldVersion)
                {
                    pTable.Table = (ITable)pNewWorkspace.FindDataset(pDataset.Name);
                }
            }
        }

        private static void ChangeLayer(ILayer pLayer, IVersion pOldVersion, WorkspaceClass pNewWorkspace)
        {
            ICompositeLayer pComposite = pLayer as ICompositeLayer;
            for (int i = 0; pComposite != null && i < pComposite.Count; i++)
            {
                ChangeLayer(pComposite.get_Layer(i), pOldVersion, pNewWorkspace);
            }
            IFeatureLayer pFeatureLayer = pLayer as IFeatureLayer;
            IDataset pDataset = pFeatureLayer == null ? null : pFeatureLayer.FeatureClass as IDataset;
            if (pDataset != null && pDataset.Workspace == pOldVersion)
            {
                pFeatureLayer.FeatureClass = (IFeatureClass)pNewWorkspace.FindDataset(pDataset.Name);
            }
        }
    }
}
