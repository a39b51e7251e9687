/*
 * Tests the job helpers of JTXUtilities on a job database in a temporary folder that holds job 7,
 * whose map document holds the text "map of job 7". The tests save that document under the jobs
 * path, with or without naming the database. They also attach a file, kept as a link or as bytes,
 * which is logged to the job's history and sent to subscribers through the outbox.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.CommonUtilities;
using Xunit;

namespace ESRI.ArcGIS.JTX.CommonUtilities.Tests
{
    public class JobTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder.
        /// </summary>
        private readonly string m_strRoot = Path.Combine(Path.GetTempPath(), "wmx-" + Guid.NewGuid().ToString("N"));
        private readonly JTXDatabaseClass m_pDB;
        private readonly JTXJobClass m_pJob = new JTXJobClass("job7.mxd", Encoding.UTF8.GetBytes("map of job 7"));
        private readonly string m_strFile;

        public JobTests()
        {
            Directory.CreateDirectory(m_strRoot);
            m_pDB = new JTXDatabaseClass(Path.Combine(m_strRoot, "jobs"));
            m_pDB.Jobs.Add(7, m_pJob);
            m_strFile = Path.Combine(m_strRoot, "plan.txt");
            File.WriteAllText(m_strFile, "site plan");
        }

        public void Dispose()
        {
            // ActiveDatabase is static; clearing it keeps later tests from reaching this database
            // through the overloads that take none.
            JTXDatabaseManagerClass.ActiveDatabase = null;
            Directory.Delete(m_strRoot, true);
        }

        [Fact]
        public void SavesTheJobsMapDocumentUnderTheJobsPath()
        {
            string strMXD = JTXUtilities.SaveJobMXD(m_pDB, 7);

            // The file name is the job's map document name, joined to JobsPath with a backslash.
            Assert.Equal(m_pDB.JobsPath + "\\job7.mxd", strMXD);
            Assert.Equal("map of job 7", File.ReadAllText(strMXD));
        }

        [Fact]
        public void SavingOnTheActiveDatabaseReplacesAnOldFile()
        {
            JTXDatabaseManagerClass.ActiveDatabase = m_pDB;
            File.WriteAllText(m_pDB.JobsPath + "\\job7.mxd", "older map");

            // The older file must be overwritten with the job's map.
            Assert.Equal("map of job 7", File.ReadAllText(JTXUtilities.SaveJobMXD(7)));
        }

        [Fact]
        public void AttachesLogsAndNotifiesSubscribers()
        {
            m_pDB.ActivityTypes.Add(Constants.ACTTYPE_ADD_ATTACHMENT, new JTXActivityTypeClass(Constants.ACTTYPE_ADD_ATTACHMENT));
            m_pDB.NotificationTypes.Add(Constants.NOTIF_ATTACHMENT_ADDED, new JTXNotificationTypeClass(Constants.NOTIF_ATTACHMENT_ADDED, "lead"));
            JTXDatabaseManagerClass.ActiveDatabase = m_pDB;

            // File storage keeps only the path (Item3 is null); DB storage also keeps the file's
            // bytes.
            JTXUtilities.AddAttachmentToJob(7, m_strFile, jtxFileStorageType.jtxFileStorageTypeFile);
            JTXUtilities.AddAttachmentToJob(m_pDB, 7, m_strFile, jtxFileStorageType.jtxFileStorageTypeDB);

            Assert.Equal(new[] { m_strFile, m_strFile }, m_pJob.Attachments.Select(p => p.Item1));
            Assert.Null(m_pJob.Attachments[0].Item3);
            Assert.Equal("site plan", Encoding.UTF8.GetString(m_pJob.Attachments[1].Item3));
            // Each attachment adds one history entry whose [ATTACHMENT] property names the
            // storage. It also adds one outbox message to the type's single recipient, carrying
            // that property in its overrides.
            Assert.Equal(new[] { "As Link", "In DB" }, m_pJob.History.Select(p => p.Item2.GetProperty("[ATTACHMENT]")));
            Assert.All(m_pJob.History, p => Assert.Equal(Constants.ACTTYPE_ADD_ATTACHMENT, p.Item1.Name));
            Assert.Equal(2, m_pDB.Outbox.Count);
            Assert.All(m_pDB.Outbox, p => Assert.Equal(new object[] { Constants.NOTIF_ATTACHMENT_ADDED, m_pJob, "lead" }, new object[] { p.Type, p.Job, p.Recipients.Single() }));
            Assert.Equal("In DB", m_pDB.Outbox[1].Overrides.GetProperty("[ATTACHMENT]"));
        }

        [Fact]
        public void NoActivityTypeNoEntryAndNoSubscribersNothingSent()
        {
            m_pDB.NotificationTypes.Add(Constants.NOTIF_ATTACHMENT_ADDED, new JTXNotificationTypeClass(Constants.NOTIF_ATTACHMENT_ADDED, "lead"));
            // A subscriber exists but no activity type does, so the attachment is still added with
            // neither a history entry nor a message.
            JTXUtilities.AddAttachmentToJob(m_pDB, 7, m_strFile, jtxFileStorageType.jtxFileStorageTypeFile);
            Assert.Single(m_pJob.Attachments);
            Assert.Empty(m_pJob.History);
            Assert.Empty(m_pDB.Outbox);

            m_pDB.ActivityTypes.Add(Constants.ACTTYPE_ADD_ATTACHMENT, new JTXActivityTypeClass(Constants.ACTTYPE_ADD_ATTACHMENT));
            // Now the history entry is written, but a notification type without recipients sends
            // nothing.
            m_pDB.NotificationTypes[Constants.NOTIF_ATTACHMENT_ADDED] = new JTXNotificationTypeClass(Constants.NOTIF_ATTACHMENT_ADDED);
            JTXUtilities.AddAttachmentToJob(m_pDB, 7, m_strFile, jtxFileStorageType.jtxFileStorageTypeFile);
            Assert.Single(m_pJob.History);
            Assert.Empty(m_pDB.Outbox);
        }
    }
}
