// Stand-in for ArcGIS, written for this project: the Workflow Manager core (ESRI.ArcGIS.JTX) that the library calls.
// A repository lives in memory: its log, configuration, jobs and the notifications it sent (its outbox).

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.JTX
{
    public enum jtxJobTypeState
    {
        jtxJobTypeStateActive,
        jtxJobTypeStateDraft,
        jtxJobTypeStateRetired,
    }

    public enum jtxExecutionType
    {
        jtxExecutionTypeExecutable,
        jtxExecutionTypeFile,
        jtxExecutionTypeMethod,
        jtxExecutionTypeProcedure,
        jtxExecutionTypeQuestion,
        jtxExecutionTypeURL,
    }

    public enum jtxStepTypePlatform
    {
        jtxStepTypePlatformBoth,
        jtxStepTypePlatformClient,
        jtxStepTypePlatformServer,
    }

    /// <summary>
    /// Levels of logging, from the least to the most detailed.
    /// </summary>
    public enum jtxLogLevel
    {
        jtxLogLevelGeneralError = 1,
        jtxLogLevelGeneralInformation = 2,
    }

    /// <summary>
    /// Where an attachment is kept: linked as a file, or its bytes in the database.
    /// </summary>
    public enum jtxFileStorageType
    {
        jtxFileStorageTypeFile,
        jtxFileStorageTypeDB,
    }

    public interface IJTXDatabase
    {
        IJTXConfiguration ConfigurationManager { get; }
        IJTXJobManager JobManager { get; }
        IJTXNotificationManager NotificationManager { get; }
        void LogMessage(int Level, int EventID, string Message);
    }

    public interface IJTXDatabase2 : IJTXDatabase
    {
    }

    public interface IJTXConfiguration
    {
        IJTXActivityType GetActivityType(string Name);
    }

    public interface IJTXLocalSettings
    {
        string JobsPath { get; }
    }

    public interface IJTXNotificationConfiguration
    {
        IJTXNotificationType GetNotificationType(string Type);
    }

    public interface IJTXJobManager
    {
        IJTXJob GetJob(int JobID);
    }

    public interface IJTXNotificationManager
    {
        IJTXNotification GetNotification(string Type, IJTXJob Job, IPropertySet Overrides);
        void Send(IJTXNotification Notification, object Notifiers);
    }

    public interface IJTXDatabaseManager
    {
        IJTXDatabase GetActiveDatabase(bool bForceRefresh);
    }

    public interface IJTXJob
    {
        string MXDName { get; }
        void RetrieveMXD(string Path);
        int AddAttachment(string Path, jtxFileStorageType StorageType, string MimeType);
        void LogJobAction(IJTXActivityType ActivityType, IPropertySet Details, string Comment);
    }

    public interface IJTXSystemUtilities2
    {
        string GetCurrentUICulture(out string Culture);
    }

    public interface IJTXJobType
    {
    }

    public interface IJTXJobTypeMapDetails
    {
        string MapRepointDetails { get; }
    }

    public interface IJTXActivityType
    {
        string Name { get; }
    }

    public interface IJTXNotification
    {
    }

    public interface IJTXNotificationType
    {
        string Type { get; }
        string[] Subscribers { get; }
    }

    /// <summary>
    /// An in-memory Workflow Manager repository: it is its own configuration, job manager and notification manager.
    /// </summary>
    public class JTXDatabaseClass : IJTXDatabase2, IJTXConfiguration, IJTXLocalSettings, IJTXNotificationConfiguration, IJTXJobManager, IJTXNotificationManager
    {
        /// <summary>
        /// Makes an empty repository whose jobs' map documents go to the jobs path.
        /// </summary>
        public JTXDatabaseClass(string strJobsPath)
        {
            JobsPath = strJobsPath;
            Messages = new List<string>();
            ActivityTypes = new Dictionary<string, IJTXActivityType>();
            NotificationTypes = new Dictionary<string, IJTXNotificationType>();
            Jobs = new Dictionary<int, IJTXJob>();
            Outbox = new List<JTXNotificationClass>();
        }

        /// <summary>
        /// Every message logged, in order.
        /// </summary>
        public List<string> Messages { get; private set; }

        /// <summary>
        /// The activity types, by name.
        /// </summary>
        public Dictionary<string, IJTXActivityType> ActivityTypes { get; private set; }

        /// <summary>
        /// The notification types, by type name.
        /// </summary>
        public Dictionary<string, IJTXNotificationType> NotificationTypes { get; private set; }

        /// <summary>
        /// The jobs, by id.
        /// </summary>
        public Dictionary<int, IJTXJob> Jobs { get; private set; }

        /// <summary>
        /// The notifications sent, in order.
        /// </summary>
        public List<JTXNotificationClass> Outbox { get; private set; }

        /// <summary>
        /// The folder of the jobs' map documents.
        /// </summary>
        public string JobsPath { get; private set; }

        /// <summary>
        /// The repository's configuration.
        /// </summary>
        public IJTXConfiguration ConfigurationManager
        {
            get { return this; }
        }

        /// <summary>
        /// The repository's jobs.
        /// </summary>
        public IJTXJobManager JobManager
        {
            get { return this; }
        }

        /// <summary>
        /// The repository's notifications.
        /// </summary>
        public IJTXNotificationManager NotificationManager
        {
            get { return this; }
        }

        /// <summary>
        /// Keeps the message, as "level, event id: message".
        /// </summary>
        public void LogMessage(int Level, int EventID, string Message)
        {
            Messages.Add(string.Format("{0}, {1}: {2}", Level, EventID, Message));
        }

        /// <summary>
        /// The named activity type; null when the repository has none.
        /// </summary>
        public IJTXActivityType GetActivityType(string Name)
        {
            IJTXActivityType pType;
            return ActivityTypes.TryGetValue(Name, out pType) ? pType : null;
        }

        /// <summary>
        /// The notification type; null when the repository has none.
        /// </summary>
        public IJTXNotificationType GetNotificationType(string Type)
        {
            IJTXNotificationType pType;
            return NotificationTypes.TryGetValue(Type, out pType) ? pType : null;
        }

        /// <summary>
        /// The job of the id; throws COMException when there is none.
        /// </summary>
        public IJTXJob GetJob(int JobID)
        {
            IJTXJob pJob;
            if (!Jobs.TryGetValue(JobID, out pJob))
            {
                throw new COMException("There is no job " + JobID);
            }
            return pJob;
        }

        /// <summary>
        /// A notification of the type about the job, addressed to the type's subscribers.
        /// </summary>
        public IJTXNotification GetNotification(string Type, IJTXJob Job, IPropertySet Overrides)
        {
            return new JTXNotificationClass(Type, Job, Overrides, GetNotificationType(Type).Subscribers);
        }

        /// <summary>
        /// Sends the notification: it goes into the outbox.
        /// </summary>
        public void Send(IJTXNotification Notification, object Notifiers)
        {
            Outbox.Add((JTXNotificationClass)Notification);
        }
    }

    /// <summary>
    /// The repository manager of this machine.
    /// </summary>
    public class JTXDatabaseManagerClass : IJTXDatabaseManager
    {
        /// <summary>
        /// The repository that is active on this machine, as set by the program hosting the library.
        /// </summary>
        public static IJTXDatabase ActiveDatabase { get; set; }

        /// <summary>
        /// The active repository; throws COMException when none is set.
        /// </summary>
        public IJTXDatabase GetActiveDatabase(bool bForceRefresh)
        {
            if (ActiveDatabase == null)
            {
                throw new COMException("No active Workflow Manager database is set.");
            }
            return ActiveDatabase;
        }
    }

    /// <summary>
    /// A job: its map document, attachments and history.
    /// </summary>
    public class JTXJobClass : IJTXJob
    {
        /// <summary>
        /// Makes a job whose stored map document, named mxdName, holds the bytes.
        /// </summary>
        public JTXJobClass(string strMXDName, byte[] pMXD)
        {
            MXDName = strMXDName;
            MXD = pMXD;
            Attachments = new List<Tuple<string, jtxFileStorageType, byte[]>>();
            History = new List<Tuple<IJTXActivityType, IPropertySet, string>>();
        }

        /// <summary>
        /// The file name of the job's map document.
        /// </summary>
        public string MXDName { get; private set; }

        /// <summary>
        /// The job's stored map document.
        /// </summary>
        public byte[] MXD { get; private set; }

        /// <summary>
        /// The attachments: the file, how it is kept, and its bytes when kept in the database.
        /// </summary>
        public List<Tuple<string, jtxFileStorageType, byte[]>> Attachments { get; private set; }

        /// <summary>
        /// The history: activity type, its details and the comment of each entry.
        /// </summary>
        public List<Tuple<IJTXActivityType, IPropertySet, string>> History { get; private set; }

        /// <summary>
        /// Writes the stored map document to the path, as a new file: an existing file there is not overwritten.
        /// </summary>
        public void RetrieveMXD(string Path)
        {
            using (FileStream pFile = new FileStream(Path, FileMode.CreateNew))
            {
                pFile.Write(MXD, 0, MXD.Length);
            }
        }

        /// <summary>
        /// Attaches the file, as a link or with its bytes; returns the attachment's id.
        /// </summary>
        public int AddAttachment(string Path, jtxFileStorageType StorageType, string MimeType)
        {
            byte[] pData = StorageType == jtxFileStorageType.jtxFileStorageTypeDB ? File.ReadAllBytes(Path) : null;
            Attachments.Add(Tuple.Create(Path, StorageType, pData));
            return Attachments.Count;
        }

        /// <summary>
        /// Adds an entry to the job's history.
        /// </summary>
        public void LogJobAction(IJTXActivityType ActivityType, IPropertySet Details, string Comment)
        {
            History.Add(Tuple.Create(ActivityType, Details, Comment));
        }
    }

    /// <summary>
    /// An activity type.
    /// </summary>
    public class JTXActivityTypeClass : IJTXActivityType
    {
        /// <summary>
        /// Makes the activity type of the name.
        /// </summary>
        public JTXActivityTypeClass(string strName)
        {
            Name = strName;
        }

        /// <summary>
        /// The type's name.
        /// </summary>
        public string Name { get; private set; }
    }

    /// <summary>
    /// A notification type with its subscribers.
    /// </summary>
    public class JTXNotificationTypeClass : IJTXNotificationType
    {
        /// <summary>
        /// Makes the notification type with its subscribers.
        /// </summary>
        public JTXNotificationTypeClass(string strType, params string[] strSubscribers)
        {
            Type = strType;
            Subscribers = strSubscribers;
        }

        /// <summary>
        /// The type's name.
        /// </summary>
        public string Type { get; private set; }

        /// <summary>
        /// Who gets notifications of this type.
        /// </summary>
        public string[] Subscribers { get; private set; }
    }

    /// <summary>
    /// A notification about a job.
    /// </summary>
    public class JTXNotificationClass : IJTXNotification
    {
        internal JTXNotificationClass(string strType, IJTXJob pJob, IPropertySet pOverrides, string[] strRecipients)
        {
            Type = strType;
            Job = pJob;
            Overrides = pOverrides;
            Recipients = strRecipients;
        }

        /// <summary>
        /// The notification's type.
        /// </summary>
        public string Type { get; private set; }

        /// <summary>
        /// The job it is about.
        /// </summary>
        public IJTXJob Job { get; private set; }

        /// <summary>
        /// The values that fill its tokens.
        /// </summary>
        public IPropertySet Overrides { get; private set; }

        /// <summary>
        /// Whom it goes to.
        /// </summary>
        public string[] Recipients { get; private set; }
    }

    /// <summary>
    /// Workflow Manager's system utilities.
    /// </summary>
    public class JTXUtilityClass : IJTXSystemUtilities2
    {
        /// <summary>
        /// Workflow Manager's UI culture setting; by default the machine's installed culture.
        /// </summary>
        public static string UICultureName { get; set; } = CultureInfo.InstalledUICulture.Name;

        /// <summary>
        /// Workflow Manager's culture setting; by default the machine's installed culture.
        /// </summary>
        public static string CultureName { get; set; } = CultureInfo.InstalledUICulture.Name;

        /// <summary>
        /// The UI culture's name; the culture's name comes out in Culture.
        /// </summary>
        public string GetCurrentUICulture(out string Culture)
        {
            Culture = CultureName;
            return UICultureName;
        }
    }
}
