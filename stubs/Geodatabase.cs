// Stand-in for ArcGIS, written for this project: the ESRI.ArcGIS.Geodatabase types that the library calls.
// A workspace is an in-memory geodatabase at one version; tables keep their fields and rows in memory.
// Query filters select every row: the library only passes an empty where clause.

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    /// <summary>
    /// Kinds of dataset.
    /// </summary>
    public enum esriDatasetType
    {
        esriDTContainer,
        esriDTFeatureDataset,
        esriDTFeatureClass,
        esriDTTable,
        esriDTCadastralFabric,
    }

    /// <summary>
    /// Kinds of workspace.
    /// </summary>
    public enum esriWorkspaceType
    {
        esriFileSystemWorkspace,
        esriLocalDatabaseWorkspace,
        esriRemoteDatabaseWorkspace,
    }

    /// <summary>
    /// The DBMS behind a workspace.
    /// </summary>
    public enum esriConnectionDBMS
    {
        esriDBMS_Unknown,
        esriDBMS_Oracle,
        esriDBMS_Informix,
        esriDBMS_SQLServer,
        esriDBMS_DB2,
        esriDBMS_PostgreSQL,
    }

    /// <summary>
    /// Kinds of field.
    /// </summary>
    public enum esriFieldType
    {
        esriFieldTypeInteger,
        esriFieldTypeString,
        esriFieldTypeGeometry,
        esriFieldTypeGlobalID,
    }

    public interface IWorkspace
    {
        IPropertySet ConnectionProperties { get; }
        esriWorkspaceType Type { get; }
        IEnumDatasetName get_DatasetNames(esriDatasetType DatasetType);
    }

    public interface IFeatureWorkspace
    {
    }

    public interface IVersion
    {
        string VersionName { get; }
    }

    public interface IVersionedWorkspace
    {
        IVersion DefaultVersion { get; }
        IVersion FindVersion(string Name);
    }

    public interface ISQLSyntax
    {
        void ParseTableName(string FullName, out string dbName, out string ownerName, out string TableName);
    }

    public interface IDatabaseConnectionInfo2
    {
        esriConnectionDBMS ConnectionDBMS { get; }
    }

    public interface IDataset
    {
        string Name { get; }
        esriDatasetType Type { get; }
        IName FullName { get; }
        IWorkspace Workspace { get; }
    }

    public interface IDatasetName
    {
        string Name { get; }
        esriDatasetType Type { get; }
        IEnumDatasetName SubsetNames { get; }
        IWorkspaceName WorkspaceName { get; }
    }

    public interface IWorkspaceName
    {
        esriWorkspaceType Type { get; }
        IPropertySet ConnectionProperties { get; }
    }

    public interface IEnumDatasetName
    {
        void Reset();
        IDatasetName Next();
    }

    public interface ITopology
    {
    }

    public interface ITable
    {
        IFields Fields { get; }
        int FindField(string Name);
        ICursor Search(IQueryFilter QueryFilter, bool Recycling);
        ICursor Update(IQueryFilter QueryFilter, bool Recycling);
        void AddField(IField Field);
        void DeleteField(IField Field);
    }

    public interface IFeatureClass
    {
    }

    public interface IClassSchemaEdit3
    {
        void AddGlobalID(string Name);
    }

    public interface IFields
    {
        int FieldCount { get; }
        IField get_Field(int Index);
    }

    public interface IField
    {
        string Name { get; }
        esriFieldType Type { get; }
        int Length { get; }
    }

    public interface IFieldEdit
    {
        int Length { set; }
    }

    public interface IQueryFilter
    {
        string WhereClause { get; set; }
        void AddField(string SubField);
    }

    public interface ICursor
    {
        IRow NextRow();
        int FindField(string Name);
    }

    public interface IRow
    {
        int OID { get; }
        object get_Value(int Index);
        void set_Value(int Index, object Value);
        void Store();
    }

    /// <summary>
    /// An in-memory geodatabase that is not versioned: its connection properties, DBMS, workspace type and datasets.
    /// </summary>
    public class WorkspaceClass : IWorkspace, IFeatureWorkspace, ISQLSyntax, IDatabaseConnectionInfo2, IDataset
    {
        internal readonly List<IDataset> Datasets = new List<IDataset>();

        /// <summary>
        /// Makes an empty geodatabase.
        /// </summary>
        public WorkspaceClass(IPropertySet pConnectionProperties, esriWorkspaceType eType, esriConnectionDBMS eDBMS)
        {
            ConnectionProperties = pConnectionProperties;
            Type = eType;
            ConnectionDBMS = eDBMS;
        }

        /// <summary>
        /// The connection properties (SERVER, INSTANCE, DATABASE, DBCLIENT, USER, VERSION, ...).
        /// </summary>
        public IPropertySet ConnectionProperties { get; private set; }

        /// <summary>
        /// The kind of workspace.
        /// </summary>
        public esriWorkspaceType Type { get; private set; }

        /// <summary>
        /// The DBMS behind the workspace.
        /// </summary>
        public esriConnectionDBMS ConnectionDBMS { get; private set; }

        /// <summary>
        /// Adds a table with the fields.
        /// </summary>
        public ITable CreateTable(string strName, IFields pFields)
        {
            TableClass pTable = new TableClass(this, strName, pFields);
            Datasets.Add(pTable);
            return pTable;
        }

        /// <summary>
        /// Adds a feature class with the fields inside the named feature dataset, made when missing; at the top level when the name is null.
        /// </summary>
        public IFeatureClass CreateFeatureClass(string strFeatureDatasetName, string strName, IFields pFields)
        {
            FeatureClassClass pClass = new FeatureClassClass(this, strName, pFields);
            if (strFeatureDatasetName == null)
            {
                Datasets.Add(pClass);
                return pClass;
            }
            FeatureDatasetClass pFeatureDataset = (FeatureDatasetClass)Datasets.FirstOrDefault(p => p.Type == esriDatasetType.esriDTFeatureDataset && p.Name == strFeatureDatasetName);
            if (pFeatureDataset == null)
            {
                pFeatureDataset = new FeatureDatasetClass(this, strFeatureDatasetName);
                Datasets.Add(pFeatureDataset);
            }
            pFeatureDataset.Classes.Add(pClass);
            return pClass;
        }

        /// <summary>
        /// The names of the top-level datasets of that type.
        /// </summary>
        public IEnumDatasetName get_DatasetNames(esriDatasetType DatasetType)
        {
            return new EnumDatasetNameClass(Datasets.Where(p => p.Type == DatasetType).Select(p => (IDatasetName)p.FullName));
        }

        internal IDataset FindDataset(string strName)
        {
            IEnumerable<IDataset> pClasses = Datasets.OfType<FeatureDatasetClass>().SelectMany(p => p.Classes);
            return Datasets.Concat(pClasses).FirstOrDefault(p => p.Name.Equals(strName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Splits "db.owner.table", "owner.table" or "table" into its parts.
        /// </summary>
        public void ParseTableName(string FullName, out string dbName, out string ownerName, out string TableName)
        {
            string[] strParts = FullName.Split('.');
            TableName = strParts[strParts.Length - 1];
            ownerName = strParts.Length > 1 ? strParts[strParts.Length - 2] : "";
            dbName = strParts.Length > 2 ? strParts[strParts.Length - 3] : "";
        }

        string IDataset.Name
        {
            get { return ""; }
        }

        esriDatasetType IDataset.Type
        {
            get { return esriDatasetType.esriDTContainer; }
        }

        /// <summary>
        /// The workspace's name, which opens this workspace.
        /// </summary>
        public IName FullName
        {
            get { return new WorkspaceNameClass(this); }
        }

        IWorkspace IDataset.Workspace
        {
            get { return this; }
        }
    }

    /// <summary>
    /// An in-memory enterprise geodatabase at one version. Its version is the VERSION connection property;
    /// a workspace made without one is the default version.
    /// </summary>
    public class VersionedWorkspaceClass : WorkspaceClass, IVersionedWorkspace, IVersion
    {
        private const string DEFAULT_VERSION = "sde.DEFAULT";

        private readonly VersionedWorkspaceClass m_pDefaultVersion;
        private readonly Dictionary<string, VersionedWorkspaceClass> m_pVersions;

        /// <summary>
        /// Makes an empty database, at its default version.
        /// </summary>
        public VersionedWorkspaceClass(IPropertySet pConnectionProperties, esriConnectionDBMS eDBMS)
            : base(pConnectionProperties, esriWorkspaceType.esriRemoteDatabaseWorkspace, eDBMS)
        {
            m_pDefaultVersion = this;
            m_pVersions = new Dictionary<string, VersionedWorkspaceClass>(StringComparer.OrdinalIgnoreCase);
            m_pVersions[VersionName] = this;
        }

        /// <summary>
        /// Makes another version of the database, holding the datasets that the database holds now.
        /// </summary>
        public VersionedWorkspaceClass(VersionedWorkspaceClass pDatabase, string strVersionName)
            : base(new PropertySetClass(), esriWorkspaceType.esriRemoteDatabaseWorkspace, pDatabase.ConnectionDBMS)
        {
            object names, values;
            pDatabase.ConnectionProperties.GetAllProperties(out names, out values);
            for (int i = 0; i < ((string[])names).Length; i++)
            {
                ConnectionProperties.SetProperty(((string[])names)[i], ((object[])values)[i]);
            }
            ConnectionProperties.SetProperty("VERSION", strVersionName);
            m_pDefaultVersion = pDatabase.m_pDefaultVersion;
            m_pVersions = pDatabase.m_pVersions;
            m_pVersions[strVersionName] = this;
            foreach (IDataset pDataset in pDatabase.Datasets)
            {
                FeatureDatasetClass pFeatureDataset = pDataset as FeatureDatasetClass;
                if (pFeatureDataset == null)
                {
                    // Only the schema is copied, so a new version starts with no rows. In ArcGIS,
                    // a child version sees its parent's rows. A top-level feature class also comes
                    // back here as a plain table.
                    CreateTable(pDataset.Name, ((ITable)pDataset).Fields);
                    continue;
                }
                foreach (FeatureClassClass pClass in pFeatureDataset.Classes)
                {
                    CreateFeatureClass(pFeatureDataset.Name, pClass.Name, pClass.Fields);
                }
            }
        }

        /// <summary>
        /// The name of this workspace's version.
        /// </summary>
        public string VersionName
        {
            get
            {
                object pVersion;
                try
                {
                    pVersion = ConnectionProperties.GetProperty("VERSION");
                }
                catch (COMException)
                {
                    pVersion = DEFAULT_VERSION;
                }
                return pVersion.ToString();
            }
        }

        /// <summary>
        /// The database at its default version.
        /// </summary>
        public IVersion DefaultVersion
        {
            get { return m_pDefaultVersion; }
        }

        /// <summary>
        /// The database at the named version; throws COMException when there is no such version.
        /// </summary>
        public IVersion FindVersion(string Name)
        {
            VersionedWorkspaceClass pVersion;
            if (!m_pVersions.TryGetValue(Name, out pVersion))
            {
                throw new COMException("Version not found: " + Name);
            }
            return pVersion;
        }
    }

    /// <summary>
    /// The name of a workspace, with its type and connection properties.
    /// </summary>
    public class WorkspaceNameClass : IWorkspaceName, IName
    {
        private readonly IWorkspace m_pWorkspace;

        internal WorkspaceNameClass(IWorkspace pWorkspace)
        {
            m_pWorkspace = pWorkspace;
        }

        /// <summary>
        /// The kind of workspace.
        /// </summary>
        public esriWorkspaceType Type
        {
            get { return m_pWorkspace.Type; }
        }

        /// <summary>
        /// The workspace's connection properties.
        /// </summary>
        public IPropertySet ConnectionProperties
        {
            get { return m_pWorkspace.ConnectionProperties; }
        }

        /// <summary>
        /// Opens the workspace.
        /// </summary>
        public object Open()
        {
            return m_pWorkspace;
        }
    }

    /// <summary>
    /// The name of a dataset, with its type, its workspace's name and, for a feature dataset, the names of its classes.
    /// </summary>
    public class DatasetNameClass : IDatasetName, IName
    {
        private readonly IDataset m_pDataset;

        internal DatasetNameClass(IDataset pDataset)
        {
            m_pDataset = pDataset;
        }

        /// <summary>
        /// The dataset's name.
        /// </summary>
        public string Name
        {
            get { return m_pDataset.Name; }
        }

        /// <summary>
        /// The kind of dataset.
        /// </summary>
        public esriDatasetType Type
        {
            get { return m_pDataset.Type; }
        }

        /// <summary>
        /// The names of the classes in a feature dataset; null for another dataset.
        /// </summary>
        public IEnumDatasetName SubsetNames
        {
            get
            {
                FeatureDatasetClass pFeatureDataset = m_pDataset as FeatureDatasetClass;
                return pFeatureDataset == null ? null : new EnumDatasetNameClass(pFeatureDataset.Classes.Select(p => (IDatasetName)p.FullName));
            }
        }

        /// <summary>
        /// The name of the dataset's workspace.
        /// </summary>
        public IWorkspaceName WorkspaceName
        {
            get { return (IWorkspaceName)((IDataset)m_pDataset.Workspace).FullName; }
        }

        /// <summary>
        /// Opens the dataset.
        /// </summary>
        public object Open()
        {
            return m_pDataset;
        }
    }

    internal class EnumDatasetNameClass : IEnumDatasetName
    {
        private readonly List<IDatasetName> m_pNames;
        private int m_iNext;

        public EnumDatasetNameClass(IEnumerable<IDatasetName> pNames)
        {
            m_pNames = pNames.ToList();
        }

        public void Reset()
        {
            m_iNext = 0;
        }

        public IDatasetName Next()
        {
            return m_iNext < m_pNames.Count ? m_pNames[m_iNext++] : null;
        }
    }

    /// <summary>
    /// A feature dataset: a named group of feature classes.
    /// </summary>
    public class FeatureDatasetClass : IDataset
    {
        internal readonly List<FeatureClassClass> Classes = new List<FeatureClassClass>();

        internal FeatureDatasetClass(IWorkspace pWorkspace, string strName)
        {
            Workspace = pWorkspace;
            Name = strName;
        }

        /// <summary>
        /// The dataset's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// A feature dataset.
        /// </summary>
        public esriDatasetType Type
        {
            get { return esriDatasetType.esriDTFeatureDataset; }
        }

        /// <summary>
        /// The dataset's name object.
        /// </summary>
        public IName FullName
        {
            get { return new DatasetNameClass(this); }
        }

        /// <summary>
        /// The workspace that holds the dataset.
        /// </summary>
        public IWorkspace Workspace { get; private set; }
    }

    /// <summary>
    /// A table: its fields and its rows, by object id.
    /// </summary>
    public class TableClass : ITable, IDataset, IClassSchemaEdit3
    {
        private readonly List<IField> m_pFields = new List<IField>();
        internal readonly SortedDictionary<int, object[]> Rows = new SortedDictionary<int, object[]>();
        private int m_iNextOID = 1;

        internal TableClass(IWorkspace pWorkspace, string strName, IFields pFields)
        {
            Workspace = pWorkspace;
            Name = strName;
            for (int i = 0; i < pFields.FieldCount; i++)
            {
                m_pFields.Add(pFields.get_Field(i));
            }
        }

        /// <summary>
        /// The table's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// A table.
        /// </summary>
        public virtual esriDatasetType Type
        {
            get { return esriDatasetType.esriDTTable; }
        }

        /// <summary>
        /// The table's name object.
        /// </summary>
        public IName FullName
        {
            get { return new DatasetNameClass(this); }
        }

        /// <summary>
        /// The workspace that holds the table.
        /// </summary>
        public IWorkspace Workspace { get; private set; }

        /// <summary>
        /// The table's fields, as they are now.
        /// </summary>
        public IFields Fields
        {
            get { return new FieldsClass(m_pFields.ToArray()); }
        }

        /// <summary>
        /// The index of the named field; -1 when the table has none.
        /// </summary>
        public int FindField(string Name)
        {
            return m_pFields.FindIndex(p => p.Name.Equals(Name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A cursor over the rows.
        /// </summary>
        public ICursor Search(IQueryFilter QueryFilter, bool Recycling)
        {
            // Recycling is ignored here: each NextRow gives a new row object. In ArcGIS, a
            // recycling cursor hands back the same row object each time.
            return new CursorClass(this);
        }

        /// <summary>
        /// A cursor over the rows, whose Store writes a row back.
        /// </summary>
        public ICursor Update(IQueryFilter QueryFilter, bool Recycling)
        {
            return new CursorClass(this);
        }

        /// <summary>
        /// Adds the field, null in every row.
        /// </summary>
        public void AddField(IField Field)
        {
            // A name that is already present is added as a second field here. ArcGIS throws
            // instead.
            m_pFields.Add(Field);
            foreach (int iOID in Rows.Keys.ToList())
            {
                Rows[iOID] = Rows[iOID].Concat(new object[] { null }).ToArray();
            }
        }

        /// <summary>
        /// Removes the field from the table and from every row.
        /// </summary>
        public void DeleteField(IField Field)
        {
            // A missing field gives -1, so RemoveAt throws ArgumentOutOfRangeException where
            // ArcGIS raises a COMException. This stub never fails on a schema lock; LockedTable in
            // the tests supplies that.
            int iIndex = FindField(Field.Name);
            m_pFields.RemoveAt(iIndex);
            foreach (int iOID in Rows.Keys.ToList())
            {
                Rows[iOID] = Rows[iOID].Where((p, i) => i != iIndex).ToArray();
            }
        }

        /// <summary>
        /// Adds a GlobalID field, filled with a new GUID in every row.
        /// </summary>
        public void AddGlobalID(string Name)
        {
            AddField(new FieldClass(Name, esriFieldType.esriFieldTypeGlobalID, 38));
            foreach (object[] pValues in Rows.Values)
            {
                pValues[pValues.Length - 1] = Guid.NewGuid().ToString("B").ToUpperInvariant();
            }
        }

        /// <summary>
        /// Adds a row, null in every field; set its values and Store it.
        /// </summary>
        public IRow CreateRow()
        {
            Rows.Add(m_iNextOID, new object[m_pFields.Count]);
            return new RowClass(this, m_iNextOID++);
        }
    }

    /// <summary>
    /// A feature class: a table of features.
    /// </summary>
    public class FeatureClassClass : TableClass, IFeatureClass
    {
        internal FeatureClassClass(IWorkspace pWorkspace, string strName, IFields pFields)
            : base(pWorkspace, strName, pFields)
        {
        }

        /// <summary>
        /// A feature class.
        /// </summary>
        public override esriDatasetType Type
        {
            get { return esriDatasetType.esriDTFeatureClass; }
        }
    }

    internal class CursorClass : ICursor
    {
        private readonly TableClass m_pTable;
        private readonly Queue<int> m_pOIDs;

        public CursorClass(TableClass pTable)
        {
            m_pTable = pTable;
            m_pOIDs = new Queue<int>(pTable.Rows.Keys);
        }

        public IRow NextRow()
        {
            return m_pOIDs.Count == 0 ? null : new RowClass(m_pTable, m_pOIDs.Dequeue());
        }

        public int FindField(string Name)
        {
            return m_pTable.FindField(Name);
        }
    }

    internal class RowClass : IRow
    {
        private readonly TableClass m_pTable;
        private readonly object[] m_pValues;

        public RowClass(TableClass pTable, int iOID)
        {
            m_pTable = pTable;
            OID = iOID;
            m_pValues = (object[])pTable.Rows[iOID].Clone();
        }

        public int OID { get; private set; }

        public object get_Value(int Index)
        {
            return m_pValues[Index] ?? DBNull.Value;
        }

        public void set_Value(int Index, object Value)
        {
            m_pValues[Index] = Value is DBNull ? null : Value;
        }

        public void Store()
        {
            m_pTable.Rows[OID] = (object[])m_pValues.Clone();
        }
    }

    /// <summary>
    /// A list of fields.
    /// </summary>
    public class FieldsClass : IFields
    {
        private readonly IField[] m_pFields;

        /// <summary>
        /// Makes the list of the fields.
        /// </summary>
        public FieldsClass(params IField[] pFields)
        {
            m_pFields = pFields;
        }

        /// <summary>
        /// The number of fields.
        /// </summary>
        public int FieldCount
        {
            get { return m_pFields.Length; }
        }

        /// <summary>
        /// The field at the index.
        /// </summary>
        public IField get_Field(int Index)
        {
            return m_pFields[Index];
        }
    }

    /// <summary>
    /// A field: its name, type and length.
    /// </summary>
    public class FieldClass : IField, IFieldEdit
    {
        /// <summary>
        /// Makes a field.
        /// </summary>
        public FieldClass(string strName, esriFieldType eType, int iLength)
        {
            Name = strName;
            Type = eType;
            Length = iLength;
        }

        /// <summary>
        /// The field's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The kind of field.
        /// </summary>
        public esriFieldType Type { get; private set; }

        /// <summary>
        /// The field's length, for a string field the most characters it holds.
        /// </summary>
        public int Length { get; set; }
    }

    /// <summary>
    /// Which rows and fields a cursor reads.
    /// </summary>
    public class QueryFilterClass : IQueryFilter
    {
        /// <summary>
        /// The where clause; the stand-in selects every row.
        /// </summary>
        public string WhereClause { get; set; }

        /// <summary>
        /// The fields to read, separated by commas.
        /// </summary>
        public string SubFields { get; private set; }

        /// <summary>
        /// Adds a field to read.
        /// </summary>
        public void AddField(string SubField)
        {
            SubFields = string.IsNullOrEmpty(SubFields) ? SubField : SubFields + "," + SubField;
        }
    }
}
