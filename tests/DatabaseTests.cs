/*
 * Tests the JTXUtilities helpers that write SQL date literals and string markers for each DBMS and
 * that upgrade a table's fields to an expected schema. Each test builds a remote-database
 * workspace for one DBMS, makes a JOB_NAME table with a few rows when it needs one, calls the
 * utility and reads the result back through a cursor. LockedTable forwards every member to a real
 * table except DeleteField, which throws COMException, so the widening of a field fails partway.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.JTX.CommonUtilities;
using Xunit;

namespace ESRI.ArcGIS.JTX.CommonUtilities.Tests
{
    public class DatabaseTests
    {
        /// <summary>
        /// December 11 at 05:44:30; every expected literal writes it month first, as 12-11-2026
        /// 05:44:30.
        /// </summary>
        private static readonly DateTime m_dtValue = new DateTime(2026, 12, 11, 5, 44, 30);

        private static WorkspaceClass NewWorkspace(esriConnectionDBMS eDBMS)
        {
            // An empty property set is enough, since these tests only use the DBMS kind and the
            // workspace's table operations.
            return new WorkspaceClass(new PropertySetClass(), esriWorkspaceType.esriRemoteDatabaseWorkspace, eDBMS);
        }

        [Fact]
        public void DatesInEachDBMSsSQL()
        {
            // Oracle wraps the text in TO_DATE with an explicit MM-DD-YYYY HH24:MI:SS format,
            // Informix and DB2 wrap it in date(), and SQL Server takes the bare quoted string.
            Dictionary<esriConnectionDBMS, string> pExpected = new Dictionary<esriConnectionDBMS, string>
            {
                { esriConnectionDBMS.esriDBMS_Oracle, "TO_DATE('12-11-2026 05:44:30', 'MM-DD-YYYY HH24:MI:SS')" },
                { esriConnectionDBMS.esriDBMS_Informix, "date('12-11-2026 05:44:30')" },
                { esriConnectionDBMS.esriDBMS_DB2, "date('12-11-2026 05:44:30')" },
                { esriConnectionDBMS.esriDBMS_SQLServer, "'12-11-2026 05:44:30'" },
            };
            foreach (KeyValuePair<esriConnectionDBMS, string> pCase in pExpected)
            {
                IWorkspace pWorkspace = NewWorkspace(pCase.Key);
                Assert.Equal(pCase.Value, JTXUtilities.GenerateDBMSDate(pWorkspace, m_dtValue));
                // A DateTime and its already formatted text must give the same literal for each
                // DBMS.
                Assert.Equal(pCase.Value, JTXUtilities.GenerateDBMSDate(pWorkspace, "12-11-2026 05:44:30"));
                // Round trip: the literal parses back to the same DateTime for each DBMS,
                // including Oracle's TO_DATE form.
                Assert.Equal(m_dtValue, JTXUtilities.GenerateDateString(pWorkspace, pCase.Value, true));
            }
            // Oracle's literals get the N' prefix; Informix gets a plain quote.
            Assert.Equal("N'", JTXUtilities.GetLiteralMarker(NewWorkspace(esriConnectionDBMS.esriDBMS_Oracle)));
            Assert.Equal("'", JTXUtilities.GetLiteralMarker(NewWorkspace(esriConnectionDBMS.esriDBMS_Informix)));
        }

        [Fact]
        public void NullWorkspace()
        {
            // With no workspace, the DateTime comes out as its ToString text in the current
            // culture, and a string comes back unchanged.
            Assert.Equal(m_dtValue.ToString(), JTXUtilities.GenerateDBMSDate(null, m_dtValue));
            Assert.Equal("12-11-2026", JTXUtilities.GenerateDBMSDate(null, "12-11-2026"));
            Assert.Equal(m_dtValue, JTXUtilities.GenerateDateString(null, "2026-12-11 05:44:30", true));
            // With no workspace, the marker is N', the same as for Oracle.
            Assert.Equal("N'", JTXUtilities.GetLiteralMarker(null));
        }

        private static TableClass NewJobsTable(params string[] strNames)
        {
            // JOB_NAME starts 10 characters wide, so an expected width of 50 forces a widening.
            TableClass pTable = (TableClass)NewWorkspace(esriConnectionDBMS.esriDBMS_SQLServer).CreateTable("gis.JTX_JOBS", new FieldsClass(new FieldClass("JOB_NAME", esriFieldType.esriFieldTypeString, 10)));
            foreach (string strName in strNames)
            {
                IRow pRow = pTable.CreateRow();
                // A null name is stored as DBNull.Value, so the table also holds a row whose value
                // is a database null.
                pRow.set_Value(0, (object)strName ?? DBNull.Value);
                pRow.Store();
            }
            return pTable;
        }

        private static List<object> Values(ITable pTable, string strField)
        {
            List<object> pValues = new List<object>();
            ICursor pCursor = pTable.Search(new QueryFilterClass(), false);
            for (IRow pRow = pCursor.NextRow(); pRow != null; pRow = pCursor.NextRow())
            {
                // The field's index is looked up through the cursor for each row; the values come
                // back in the order the rows were stored.
                pValues.Add(pRow.get_Value(pCursor.FindField(strField)));
            }
            return pValues;
        }

        [Fact]
        public void UpgradeAddsMissingFieldsAndWidensShortStrings()
        {
            TableClass pTable = NewJobsTable("first job", null);
            IFields pExpected = new FieldsClass(
                new FieldClass("JOB_NAME", esriFieldType.esriFieldTypeString, 50),
                new FieldClass("STAGE", esriFieldType.esriFieldTypeString, 20),
                new FieldClass("GLOBALID", esriFieldType.esriFieldTypeGlobalID, 38));

            // JOB_NAME must widen from 10 to 50, and STAGE and GLOBALID don't exist yet, so both
            // must be added.
            JTXUtilities.UpgradeTable(pTable.Workspace, pTable, pExpected);

            Assert.Equal(50, pTable.Fields.get_Field(pTable.FindField("JOB_NAME")).Length);
            // Widening keeps each row's value in place, the null included.
            Assert.Equal(new object[] { "first job", DBNull.Value }, Values(pTable, "JOB_NAME"));
            // A newly added string field is null in every existing row.
            Assert.Equal(new object[] { DBNull.Value, DBNull.Value }, Values(pTable, "STAGE"));
            Assert.Equal(esriFieldType.esriFieldTypeGlobalID, pTable.Fields.get_Field(pTable.FindField("GLOBALID")).Type);
            // Every existing row gets a value that parses as a Guid.
            Assert.All(Values(pTable, "GLOBALID"), p => Guid.Parse((string)p));
        }

        [Fact]
        public void MissingGeometryFieldThrows()
        {
            TableClass pTable = NewJobsTable();
            IFields pExpected = new FieldsClass(new FieldClass("SHAPE", esriFieldType.esriFieldTypeGeometry, 0));
            // Assert.Throws needs the exact type, so UpgradeTable must throw a plain Exception
            // carrying the resource message when a geometry field is missing.
            Exception e = Assert.Throws<Exception>(() => JTXUtilities.UpgradeTable(pTable.Workspace, pTable, pExpected));
            Assert.Equal(Properties.Resources.UpgradeTableAddShapeError, e.Message);
        }

        // A table whose schema another user has locked: its fields can't be deleted
        private class LockedTable : ITable
        {
            private readonly ITable m_pTable;

            public LockedTable(ITable pTable)
            {
                m_pTable = pTable;
            }

            public IFields Fields { get { return m_pTable.Fields; } }
            public int FindField(string Name) { return m_pTable.FindField(Name); }
            public ICursor Search(IQueryFilter QueryFilter, bool Recycling) { return m_pTable.Search(QueryFilter, Recycling); }
            public ICursor Update(IQueryFilter QueryFilter, bool Recycling) { return m_pTable.Update(QueryFilter, Recycling); }
            public void AddField(IField Field) { m_pTable.AddField(Field); }
            /// <summary>
            /// The one member that fails: the old field can't be dropped, so the widening can't
            /// finish.
            /// </summary>
            public void DeleteField(IField Field) { throw new COMException("Cannot acquire a schema lock"); }
        }

        [Fact]
        public void FailedWideningReportsFalseOrRethrows()
        {
            TableClass pTable = NewJobsTable("first job");
            ITable pLocked = new LockedTable(pTable);
            IField pExpected = new FieldClass("JOB_NAME", esriFieldType.esriFieldTypeString, 50);
            IField pExisting = pTable.Fields.get_Field(0);

            // With true the failure comes back as false; with false the COMException is rethrown,
            // and UpgradeTable lets it through as well.
            Assert.False(JTXUtilities.UpgradeTableField(pTable.Workspace, pLocked, pExpected, pExisting, true));
            Assert.Throws<COMException>(() => JTXUtilities.UpgradeTableField(pTable.Workspace, pLocked, pExpected, pExisting, false));
            Assert.Throws<COMException>(() => JTXUtilities.UpgradeTable(pTable.Workspace, pLocked, new FieldsClass(pExpected)));
            // After every failed attempt the real table's field is still 10 characters wide.
            Assert.Equal(10, pTable.Fields.get_Field(0).Length);
        }
    }
}
