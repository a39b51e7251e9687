/*
 * Static helpers that register COM classes in component categories under HKEY_CLASSES_ROOT,
 * resolve install, config, help, connection, jobs and packages paths from machine registry values,
 * and work with jobs, attachments and notifications through a job database. They also build and
 * parse DBMS-specific date literals, widen string fields while upgrading tables, encrypt strings
 * with password-derived keys, and keep last-used connection properties per user. The only shared
 * state is the process-wide m_createdCategories dictionary, which lets RegisterCATID create each
 * component category once and afterwards only write the class's Implemented Categories key. Most
 * path and registry readers catch every exception and fall back to "..", null, false or a default
 * log level instead of throwing, so callers must check what comes back. Culture-aware lookups try
 * the full UI culture folder, then the neutral language folder, then the base folder.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security.Cryptography;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.Carto;
using System.Security.AccessControl;
using System.Diagnostics;

namespace ESRI.ArcGIS.JTX.CommonUtilities
{
    /// <summary>
    /// Utility members performing common actions
    /// </summary>
    public static class JTXUtilities
    {
        /// <summary>
        /// Each value selects a CATID through GetJTXCATIDString and is the key in
        /// m_createdCategories. JobCallbacks has a CATID but none of the Register or Unregister
        /// methods here passes it.
        /// </summary>
        public enum JTXCATIDType : int
        {
            CustomSteps = 0,
            JobCallbacks = 1,
            SpatialNotifiers = 2,
            SpatialNotifierEditors = 3,
        }

        #region Register/Unregister methods

        /// <summary>
        /// strRegKey must be the full class key starting with "HKEY_CLASSES_ROOT\", because
        /// RegisterCATID strips the first 18 characters before writing under ClassesRoot.
        /// </summary>
        public static void RegisterJTXCustomStep(string strRegKey)
        {
            RegisterCATID(strRegKey, JTXCATIDType.CustomSteps);
        }

        /// <summary>
        /// Same contract as RegisterJTXCustomStep, but adds the class to the spatial notifier
        /// editor category.
        /// </summary>
        public static void RegisterSpatialNotifierEditor(string strRegKey)
        {
            RegisterCATID(strRegKey, JTXCATIDType.SpatialNotifierEditors);
        }

        /// <summary>
        /// Same contract as RegisterJTXCustomStep, but adds the class to the spatial notifier
        /// category.
        /// </summary>
        public static void RegisterSpatialNotifier(string strRegKey)
        {
            RegisterCATID(strRegKey, JTXCATIDType.SpatialNotifiers);
        }

        // Keeps track of the CATID categories that have already been created so we don't try to re-create them
        [SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
        private static Dictionary<JTXCATIDType, bool> m_createdCategories = new Dictionary<JTXCATIDType, bool>();

        /// <summary>
        /// The first call for a type in this process binds a runtime and creates the category, then
        /// records it in m_createdCategories. Every call then creates the class's Implemented
        /// Categories subkey. For example, "HKEY_CLASSES_ROOT\CLSID\{x}" loses its 18-character
        /// prefix and becomes "CLSID\{x}\Implemented Categories\" followed by the CATID.
        /// CreateSubKey opens an existing key, so repeated registration is harmless.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3", Justification = "Adding to the registry always requires the string to not be null")]
        private static void RegisterCATID(string strRegKey, JTXCATIDType CATIDType)
        {
            // If we haven't created the CATID category yet, create it now
            if (!m_createdCategories.ContainsKey(CATIDType) || m_createdCategories[CATIDType] == false)
            {
                // Tries Desktop, then Server, then Engine. The result of the Engine bind is not
                // checked, so category creation still runs if every bind fails.
                if (!RuntimeManager.Bind(ProductCode.Desktop))
                {
                    if (!RuntimeManager.Bind(ProductCode.Server))
                    {
                        RuntimeManager.Bind(ProductCode.Engine);
                    }
                }

                // The UID carries the CATID string that names the category being created.
                ESRI.ArcGIS.esriSystem.UID pCatUId = new ESRI.ArcGIS.esriSystem.UIDClass();
                pCatUId.Value = GetJTXCATIDString(CATIDType);
                // Display name: SpatialNotifiers and SpatialNotifierEditors get their own names,
                // and every other type, JobCallbacks included, gets "JTX Custom Steps".
                SystemUtilities.CreateComponentCategory(CATIDType == JTXCATIDType.SpatialNotifiers ? "JTX Spatial Notifiers" : CATIDType == JTXCATIDType.SpatialNotifierEditors ? "JTX Spatial Notifier Editors" : "JTX Custom Steps", pCatUId);
                // The type is marked only after CreateComponentCategory returns. If that call
                // throws, the type stays unmarked and the next registration tries again.
                if (!m_createdCategories.ContainsKey(CATIDType))
                {
                    m_createdCategories.Add(CATIDType, true);
                }
                else
                {
                    m_createdCategories[CATIDType] = true;
                }
            }

            // Add the CATID as an implemented category to our regkey
            // The "HKEY_CLASSES_ROOT\" prefix is stripped off the key
            Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(strRegKey.Substring(18) + "\\Implemented Categories\\" + GetJTXCATIDString(CATIDType)).Close();
        }
        /// <summary>
        /// Removes only this class's Implemented Categories subkey for the custom step CATID. It
        /// strips the same 18-character "HKEY_CLASSES_ROOT\" prefix as registration.
        /// DeleteSubKey(string) throws when the subkey is absent, so unregistering twice fails. The
        /// category itself and m_createdCategories are left as they are.
        /// </summary>
        public static void UnregisterJTXCustomStep(string strRegKey)
        {
            Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey(strRegKey.Substring(18) + "\\Implemented Categories\\" + GetJTXCATIDString(JTXCATIDType.CustomSteps));
        }

        /// <summary>
        /// Mirror of UnregisterJTXCustomStep for the spatial notifier editor CATID, with the same
        /// prefix rule and the same exception when the subkey is missing.
        /// </summary>
        public static void UnregisterSpatialNotifierEditor(string strRegKey)
        {
            Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey(strRegKey.Substring(18) + "\\Implemented Categories\\" + GetJTXCATIDString(JTXCATIDType.SpatialNotifierEditors));
        }

        /// <summary>
        /// Mirror of UnregisterJTXCustomStep for the spatial notifier CATID, with the same prefix
        /// rule and the same exception when the subkey is missing.
        /// </summary>
        public static void UnregisterSpatialNotifier(string strRegKey)
        {
            Microsoft.Win32.Registry.ClassesRoot.DeleteSubKey(strRegKey.Substring(18) + "\\Implemented Categories\\" + GetJTXCATIDString(JTXCATIDType.SpatialNotifiers));
        }

        /// <summary>
        /// Get the CATID string for the given category type
        /// </summary>
        public static string GetJTXCATIDString(JTXCATIDType eCATID)
        {
            // Registration and unregistration both build key names from these strings, so a
            // changed value would stop unregistration from finding keys written earlier. A value
            // cast from an integer outside the enum reaches the default branch and throws.
            switch (eCATID)
            {
                case JTXCATIDType.CustomSteps:
                    return "{55B90903-2384-481e-98A4-E787431E4A49}";
                case JTXCATIDType.JobCallbacks:
                    return "{8DB27BC6-F7FA-4C12-9880-B9FEBB3729DD}";
                case JTXCATIDType.SpatialNotifiers:
                    return "{AE97F1E7-72F3-477f-8882-A6AB28B01C42}";
                case JTXCATIDType.SpatialNotifierEditors:
                    return "{BA0CB1BF-028F-4624-AC2F-724445E61688}";
                default:
                    throw new Exception("Requested Invalid CATID");
            }
        }

        #endregion Register/Unregister methods

        #region Public utility methods

        #region Folder/File routines

        /// <summary>
        /// Resolves jtxuiconfig.xml under the install folder's config directory. For UI culture
        /// "fr-CA" it tries config\fr-CA\jtxuiconfig.xml, then config\fr\jtxuiconfig.xml, then
        /// returns config\jtxuiconfig.xml without checking that this last file exists. It returns
        /// null when the culture lookup or path building throws.
        /// </summary>
        public static string GetJTXConfigFilePath()
        {
            try
            {
                string strUICultureName;
                string strCultureName;
                // The COM call returns the UI culture and passes the regional culture out. Only
                // the UI culture picks the folder here.
                strUICultureName = ((IJTXSystemUtilities2)(new JTXUtilityClass())).GetCurrentUICulture(out strCultureName);

                // When the install directory cannot be read, this is "..", so every candidate path
                // becomes relative to the current directory.
                string strInstallDir = GetJTXInstallDirectory();
                string strConfigFile = System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(strInstallDir, "config"), strUICultureName), "jtxuiconfig.xml");

                try
                {
                    if (System.IO.File.Exists(strConfigFile))
                    {
                        return strConfigFile;
                    }

                    // See if we can use a more generisized language
                    if (strUICultureName.Contains("-"))
                    {
                        // Keeps the text before the first hyphen, so "zh-Hant-TW" falls back to
                        // the "zh" folder.
                        string strUICulture = strUICultureName.Substring(0, strUICultureName.IndexOf("-"));
                        strConfigFile = System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(strInstallDir, "config"), strUICulture), "jtxuiconfig.xml");
                        if (System.IO.File.Exists(strConfigFile))
                        {
                            return strConfigFile;
                        }
                    }

                    // Last resort; it is returned even when the file is missing.
                    return System.IO.Path.Combine(System.IO.Path.Combine(strInstallDir, "config"), "jtxuiconfig.xml");
                }
                catch (Exception)
                {
                    return System.IO.Path.Combine(System.IO.Path.Combine(strInstallDir, "config"), "jtxuiconfig.xml");
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Locate the path to where the Job Extension connection files are stored for the current users
        /// </summary>
        public static string GetJTXConnectionDirectory()
        {
            // Returns the configured connection folder, creating it when missing. If the folder
            // cannot be created it returns "..". When the registry value cannot be read,
            // GetJTXConnectionDirectoryValue already yields "..", which exists, so no folder is
            // created.
            try
            {
                string strConnPath = GetJTXConnectionDirectoryValue();
                if (!System.IO.Directory.Exists(strConnPath))
                {
                    System.IO.Directory.CreateDirectory(strConnPath);
                }
                return (strConnPath);
            }
            catch (Exception)
            {
                return ("..");
            }
        }

        /// <summary>
        /// Locate the path to where the Job Extension connection files are stored for the current users
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters")]
        private static string GetJTXConnectionDirectoryValue()
        {
            try
            {
                // Expands environment references such as %ALLUSERSPROFILE% in the stored value. A
                // missing key, a missing value (null reaching ExpandEnvironmentVariables) or a
                // non-string value all land in the catch and give "..".
                return (System.Environment.ExpandEnvironmentVariables((string)GetJTXMachineValue(Constants.CONNPATH_KEY)));
            }
            catch (Exception)
            {
                return ("..");
            }
        }

        /// <summary>
        /// Read a value of Workflow Manager's machine settings, closing the key after; throws when the key is missing
        /// </summary>
        private static object GetJTXMachineValue(string strName)
        {
            // OpenSubKey returns null when the machine key is absent, so GetValue then throws;
            // using tolerates the null. A missing value under an existing key returns null without
            // an exception, and each caller handles that case itself.
            using (Microsoft.Win32.RegistryKey pReg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Constants.LOCALMACHINE_JTX_KEY))
            {
                return pReg.GetValue(strName);
            }
        }

        /// <summary>
        /// Locate the directory where the current Job Extension jobs are stored
        /// </summary>
        public static string GetJTXJobsDirectory()
        {
            try
            {
                // Same pattern as the connection folder: expand the registry path and create it if
                // absent. Any failure, including a missing key or value, returns "..".
                string strPath = System.Environment.ExpandEnvironmentVariables((string)GetJTXMachineValue(Constants.JOBSPATH_KEY));
                if (!System.IO.Directory.Exists(strPath))
                {
                    System.IO.Directory.CreateDirectory(strPath);
                }
                return (strPath);
            }
            catch (Exception)
            {
                return ("..");
            }
        }

        /// <summary>
        /// Get the path to the packages folder
        /// </summary>
        /// <remarks>if the packages path is not set in the registry, this method 
        /// will return the path to the job directory</remarks>
        /// <returns></returns>
        public static string GetJTXPackagesDirectory()
        {
            try
            {
                // The two missing cases differ. A missing value under an existing key returns null
                // and falls back to the jobs folder, while a missing key throws and ends in "..".
                object objPath = GetJTXMachineValue(Constants.PACKAGESPATH_KEY);
                if (objPath == null)
                {
                    // if the package path is not set, default to the jobs path
                    return GetJTXJobsDirectory();
                }
                else
                {
                    string strPath = System.Environment.ExpandEnvironmentVariables((string)objPath);
                    if (!System.IO.Directory.Exists(strPath))
                    {
                        System.IO.Directory.CreateDirectory(strPath);
                    }
                    return (strPath);
                }
            }
            catch (Exception)
            {
                return ("..");
            }
        }

        /// <summary>
        /// Uses the database manager's active database and delegates to the overload that takes a
        /// database.
        /// </summary>
        public static string SaveJobMXD(int jobID)
        {
            IJTXDatabaseManager pJobDatabaseManager = new JTXDatabaseManagerClass();
            IJTXDatabase pJobDatabase = pJobDatabaseManager.GetActiveDatabase(false);
            return SaveJobMXD(pJobDatabase, jobID);
        }

        /// <summary>
        /// Writes the job's stored map document to JobsPath\MXDName, taken from the database's
        /// local settings rather than the machine registry. With JobsPath "C:\Jobs" and MXDName
        /// "job_12.mxd" the file is "C:\Jobs\job_12.mxd". The configuration manager must implement
        /// IJTXLocalSettings, because a failed as-cast leaves null.
        /// </summary>
        public static string SaveJobMXD(IJTXDatabase ipDatabase, int jobID)
        {
            IJTXLocalSettings ipLocalSettings = ipDatabase.ConfigurationManager as IJTXLocalSettings;
            IJTXJob ipJob = ipDatabase.JobManager.GetJob(jobID);

            string strMXD = string.Format("{0}\\{1}", ipLocalSettings.JobsPath, ipJob.MXDName);

            System.IO.FileInfo finfo = new System.IO.FileInfo(strMXD);
            // An earlier copy is deleted first, so the file afterwards is whatever RetrieveMXD
            // writes.
            if (finfo.Exists)
            {
                finfo.Delete();
            }

            // JobsPath may not exist yet, and RetrieveMXD needs the parent folder in place.
            if (!finfo.Directory.Exists)
            {
                finfo.Directory.Create();
            }

            ipJob.RetrieveMXD(strMXD);
            return strMXD;
        }

        /// <summary>
        /// Uses the active database and delegates to the overload that takes a database.
        /// </summary>
        public static void AddAttachmentToJob(int jobID, string strFile, jtxFileStorageType eStorageType)
        {
            IJTXDatabaseManager pJobDatabaseManager = new JTXDatabaseManagerClass();
            IJTXDatabase pJobDatabase = pJobDatabaseManager.GetActiveDatabase(false);
            AddAttachmentToJob(pJobDatabase, jobID, strFile, eStorageType);
        }

        /// <summary>
        /// Attaches the file and then, only if the add-attachment activity type is configured, logs
        /// a job action. The notification is sent only inside that branch, so without the activity
        /// type nothing is logged or notified.
        /// </summary>
        public static void AddAttachmentToJob(IJTXDatabase ipDatabase, int jobID, string strFile, jtxFileStorageType eStorageType)
        {
            IJTXConfiguration ipConfiguration = ipDatabase.ConfigurationManager;
            IJTXJob ipJob = ipDatabase.JobManager.GetJob(jobID);

            // Add the attachment
            ipJob.AddAttachment(strFile, eStorageType, "");

            // Log the action
            IJTXActivityType pActivityType = ipConfiguration.GetActivityType(Constants.ACTTYPE_ADD_ATTACHMENT);
            if (pActivityType != null)
            {
                IPropertySet pActivityDetails = new PropertySetClass();
                // The [ATTACHMENT] detail records "As Link" for file-linked storage and "In DB"
                // for any other storage type. The same property set supplies the notification's
                // overrides.
                if (eStorageType == jtxFileStorageType.jtxFileStorageTypeFile)
                {
                    pActivityDetails.SetProperty("[ATTACHMENT]", "As Link");
                }
                else
                {
                    pActivityDetails.SetProperty("[ATTACHMENT]", "In DB");
                }
                ipJob.LogJobAction(pActivityType, pActivityDetails, "");

                // Notify
                SendNotification(Constants.NOTIF_ATTACHMENT_ADDED, ipDatabase, ipJob, pActivityDetails);
            }
        }

        /// <summary>
        /// Runs a one-time migration. If the new connection folder already exists it does nothing.
        /// Otherwise it creates the folder and copies *.jtc files from the first old location under
        /// ALLUSERSPROFILE, taken in list order, that contains any. Every exception is swallowed.
        /// If the registry value cannot be read, the path is "..", which exists, so the method
        /// returns at once.
        /// </summary>
        public static void CopyExistingConnectionFiles()
        {
            try
            {
                // Get new and old paths
                string strNewConnPath = GetJTXConnectionDirectoryValue();

                if (System.IO.Directory.Exists(strNewConnPath))
                {
                    // found the new connection path, so this is not an upgrade
                    return;
                }

                // create the new path
                System.IO.Directory.CreateDirectory(strNewConnPath);

                // Get the all users profile path
                string allUsersPath = System.Environment.GetEnvironmentVariable("ALLUSERSPROFILE");

                // Try all old paths
                foreach (string strSuffix in Constants.OLD_CONN_PATH_SUFFIX_LIST)
                {
                    // Each suffix is combined with the all-users profile path to form one
                    // candidate old folder.
                    string strOldConnPath = System.IO.Path.Combine(allUsersPath, strSuffix);
                    if (CopyConnectionFilesHelper(strNewConnPath, strOldConnPath))
                    {
                        // Found the old connection path and copied the connection files
                        return;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns false when the source folder is missing or has no *.jtc files, which lets the
        /// caller try the next candidate. It returns true after copying them all. File.Copy does
        /// not overwrite, so a name already present in the target throws, and the caller's catch
        /// then ends the migration.
        /// </summary>
        private static bool CopyConnectionFilesHelper(string strConnPath, string strSource)
        {
            if (!System.IO.Directory.Exists(strSource))
            {
                return false;
            }

            // If given directory exists, check for the files
            string[] files = System.IO.Directory.GetFiles(strSource, "*.jtc");
            if (files.Length == 0)
            {
                return false;
            }

            // Copy files to new path
            foreach (string file in files)
            {
                string newFilePath = System.IO.Path.Combine(strConnPath, System.IO.Path.GetFileName(file));
                System.IO.File.Copy(file, newFilePath);
                System.IO.FileInfo finfo = new System.IO.FileInfo(file);
                System.IO.FileInfo ninfo = new System.IO.FileInfo(newFilePath);
                // The source file's ACL is read and applied to the copy.
                // SetAccessRuleProtection(true, true) turns inherited rules into explicit ones and
                // blocks inheritance, so the copy keeps the source's effective permissions instead
                // of inheriting from the new folder.
                FileSecurity accessControl = finfo.GetAccessControl();
                accessControl.SetAccessRuleProtection(isProtected: true, preserveInheritance: true);
                ninfo.SetAccessControl(accessControl);
            }

            // success
            return true;
        }

        #endregion Folder/File routines

        #region Messaging routines

        /// <summary>
        /// Looks up the notification type by name and sends it for the job, with ipOverrides
        /// supplying substitutions. It does nothing when the type is unknown or has no subscribers.
        /// All exceptions are swallowed, so a failed notification never interrupts the caller.
        /// </summary>
        public static void SendNotification(string strType, IJTXDatabase ipDatabase, IJTXJob ipJob, IPropertySet ipOverrides)
        {
            try
            {
                // The configuration manager must also implement IJTXNotificationConfiguration. If
                // it does not, the cast throws and is absorbed by the catch.
                IJTXNotificationType pNotificationType = ((IJTXNotificationConfiguration)ipDatabase.ConfigurationManager).GetNotificationType(strType);
                if (pNotificationType != null)
                {
                    // If this notification has no subscribers, move on
                    if (pNotificationType.Subscribers.Length == 0)
                    {
                        return;
                    }
                    IJTXNotificationManager pNotificationManager = ipDatabase.NotificationManager;
                    IJTXNotification pNotification = pNotificationManager.GetNotification(pNotificationType.Type, ipJob, ipOverrides);
                    pNotificationManager.Send(pNotification, null);    // null: using whatever notifier types are configured in the config assistant
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion Messaging routines

        #region Enumeration routines

        /// <summary>
        /// Maps a job type state to its localized resource text, with the Unknown text for any
        /// other value.
        /// </summary>
        public static string JobTypeStateToString(jtxJobTypeState eJobTypeState)
        {
            switch (eJobTypeState)
            {
                case jtxJobTypeState.jtxJobTypeStateActive:
                    return ESRI.ArcGIS.JTX.CommonUtilities.Properties.Resources.JobTypeStateActive;
                case jtxJobTypeState.jtxJobTypeStateDraft:
                    return ESRI.ArcGIS.JTX.CommonUtilities.Properties.Resources.JobTypeStateDraft;
                case jtxJobTypeState.jtxJobTypeStateRetired:
                    return ESRI.ArcGIS.JTX.CommonUtilities.Properties.Resources.JobTypeStateRetired;
                default:
                    return ESRI.ArcGIS.JTX.CommonUtilities.Properties.Resources.Unknown;
            }
        }

        /// <summary>
        /// Compares against the resource strings of the current UI culture. Any unmatched input,
        /// including the Unknown text or a state name from another language, gives Active.
        /// </summary>
        public static jtxJobTypeState JobTypeStateFromString(string strState)
        {
            if (strState == ESRI.ArcGIS.JTX.CommonUtilities.Properties.Resources.JobTypeStateActive)
            {
                return jtxJobTypeState.jtxJobTypeStateActive;
            }
            else if (strState == ESRI.ArcGIS.JTX.CommonUtilities.Properties.Resources.JobTypeStateDraft)
            {
                return jtxJobTypeState.jtxJobTypeStateDraft;
            }
            else if (strState == ESRI.ArcGIS.JTX.CommonUtilities.Properties.Resources.JobTypeStateRetired)
            {
                return jtxJobTypeState.jtxJobTypeStateRetired;
            }
            return jtxJobTypeState.jtxJobTypeStateActive;
        }

        #endregion Enumeration routines

        #region Database routines

        /// <summary>
        /// Rewrites the builder in place. Its text is copied into a reader before Length is
        /// cleared, because GetXMLSafeString appends into the same builder.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public static void MakeStringXMLSafe(System.Text.StringBuilder strXML)
        {
            System.IO.StringReader pReader = new System.IO.StringReader(strXML.ToString());
            strXML.Length = 0;
            GetXMLSafeString(strXML, pReader);
        }

        /// <summary>
        /// Returns without change when either argument is null.
        /// </summary>
        public static void GetXMLSafeString(System.Text.StringBuilder strXMLBuilder, System.IO.TextReader pTextReader)
        {
            if (strXMLBuilder == null || pTextReader == null)
            {
                return;
            }
            // Reads one character at a time until Read returns -1. Characters 0x01 to 0x08, 0x0B,
            // 0x0C and 0x0E to 0x1F become hexadecimal character references. Tab, line feed,
            // carriage return, 0x00 and all other characters are appended unchanged, so "a" +
            // (char)7 + "b" becomes "a&#x7;b". Markup characters such as & and < are not escaped
            // here.
            int sc = pTextReader.Read();
            char c = '\0';
            while (sc != -1)
            {
                c = (char)sc;
                switch (c)
                {
                    case (char)0x01: strXMLBuilder.Append("&#x1;"); break;
                    case (char)0x02: strXMLBuilder.Append("&#x2;"); break;
                    case (char)0x03: strXMLBuilder.Append("&#x3;"); break;
                    case (char)0x04: strXMLBuilder.Append("&#x4;"); break;
                    case (char)0x05: strXMLBuilder.Append("&#x5;"); break;
                    case (char)0x06: strXMLBuilder.Append("&#x6;"); break;
                    case (char)0x07: strXMLBuilder.Append("&#x7;"); break;
                    case (char)0x08: strXMLBuilder.Append("&#x8;"); break;
                    case (char)0x0B: strXMLBuilder.Append("&#xB;"); break;
                    case (char)0x0C: strXMLBuilder.Append("&#xC;"); break;
                    case (char)0x0E: strXMLBuilder.Append("&#xE;"); break;
                    case (char)0x0F: strXMLBuilder.Append("&#xF;"); break;
                    case (char)0x10: strXMLBuilder.Append("&#x10;"); break;
                    case (char)0x11: strXMLBuilder.Append("&#x11;"); break;
                    case (char)0x12: strXMLBuilder.Append("&#x12;"); break;
                    case (char)0x13: strXMLBuilder.Append("&#x13;"); break;
                    case (char)0x14: strXMLBuilder.Append("&#x14;"); break;
                    case (char)0x15: strXMLBuilder.Append("&#x15;"); break;
                    case (char)0x16: strXMLBuilder.Append("&#x16;"); break;
                    case (char)0x17: strXMLBuilder.Append("&#x17;"); break;
                    case (char)0x18: strXMLBuilder.Append("&#x18;"); break;
                    case (char)0x19: strXMLBuilder.Append("&#x19;"); break;
                    case (char)0x1A: strXMLBuilder.Append("&#x1A;"); break;
                    case (char)0x1B: strXMLBuilder.Append("&#x1B;"); break;
                    case (char)0x1C: strXMLBuilder.Append("&#x1C;"); break;
                    case (char)0x1D: strXMLBuilder.Append("&#x1D;"); break;
                    case (char)0x1E: strXMLBuilder.Append("&#x1E;"); break;
                    case (char)0x1F: strXMLBuilder.Append("&#x1F;"); break;
                    default: strXMLBuilder.Append(c); break;
                }
                sc = pTextReader.Read();
            }
        }

        /// <summary>
        /// Takes a ADO.NET-derived DateTime and returns a DBMS-specific 'DateTime' string. 
        /// Note: This method should ONLY be used with database constructs (queries, etc) and
        /// not for comparing DateTimes in client code.
        /// </summary>
        /// <param name="dtValue"></param>
        /// <returns></returns>
        public static string GenerateDBMSDate(IWorkspace ipWorkspace, DateTime dtValue)
        {
            // The explicit interface cast leaves null only when ipWorkspace itself is null, and
            // then DateTime.ToString() in the current culture is returned. A workspace that does
            // not implement the interface makes the cast throw.
            IDatabaseConnectionInfo2 ipConnectionInfo = (IDatabaseConnectionInfo2)ipWorkspace;
            if (ipConnectionInfo == null)
            {
                return dtValue.ToString();
            }
            // Formats the date and time parts with the query formats and joins them with one
            // space. The string overload then wraps them for the workspace's DBMS.
            string strDate = dtValue.ToString(Constants.QUERY_SHORT_DATE_FORMAT);
            string strTime = dtValue.ToString(Constants.QUERY_SHORT_TIME_FORMAT);
            return GenerateDBMSDate(ipWorkspace, strDate + " " + strTime);
        }

        /// <summary>
        /// Takes a string formatted by ADO.NET and returns a DBMS-specific 'DateTime' string. If executed
        /// against the wrong backend, the result will not be properly formatted.
        /// Note: This method should ONLY be used with database constructs (queries, etc) and
        /// not for comparing DateTimes in client code.
        /// </summary>
        /// <param name="strDateTime"></param>
        /// <returns></returns>
        public static string GenerateDBMSDate(IWorkspace ipWorkspace, string strDateTime)
        {
            // As in the DateTime overload, a null workspace returns the text unwrapped.
            IDatabaseConnectionInfo2 ipConnectionInfo = (IDatabaseConnectionInfo2)ipWorkspace;
            if (ipConnectionInfo == null)
            {
                return strDateTime;
            }
            esriConnectionDBMS connDBMS = ipConnectionInfo.ConnectionDBMS;
            string strReturn = "";
            // Oracle gets TO_DATE('text', Oracle format), Informix and DB2 get date('text'), and
            // every other DBMS gets 'text'. GenerateDateString relies on these exact prefixes when
            // it strips them again.
            switch (connDBMS)
            {
                case esriConnectionDBMS.esriDBMS_Oracle:
                    strReturn = string.Format("TO_DATE('{0}', '" + Constants.OracleDateFormatString + "')", strDateTime);
                    break;
                case esriConnectionDBMS.esriDBMS_Informix:
                case esriConnectionDBMS.esriDBMS_DB2:
                    strReturn = string.Format("date('{0}')", strDateTime);
                    break;
                default:
                    strReturn = string.Format("'{0}'", strDateTime);
                    break;
            }
            return strReturn;
        }

        /// <summary>
        /// Takes a sring from a DBMS DateTime field and converts it to a .NET recognized DateTime
        /// </summary>
        /// <param name="ipWorkspace"></param>
        /// <param name="strDBMSDateTime"></param>
        /// <param name="bFullFormat">When true the return string will have date and time information. When false, only date</param>
        /// <returns></returns>
        public static DateTime GenerateDateString(IWorkspace ipWorkspace, string strDBMSDateTime, bool bFullFormat)
        {
            // Reverses GenerateDBMSDate by fixed offsets and takes 19 characters, so the date-time
            // text must be at least that long. In full format it skips 9 characters of "TO_DATE('"
            // for Oracle, 6 of "date('" for Informix and DB2, and 1 quote otherwise. Without full
            // format it always skips one character, whatever the DBMS. Input shorter than the
            // offset plus 19 makes Substring throw.
            IDatabaseConnectionInfo2 ipConnectionInfo = (IDatabaseConnectionInfo2)ipWorkspace;
            if (ipConnectionInfo == null)
            {
                return DateTime.Parse(strDBMSDateTime);
            }
            esriConnectionDBMS connDBMS = ipConnectionInfo.ConnectionDBMS;
            string strReturn = "";
            if (bFullFormat)
            {
                switch (connDBMS)
                {
                    case esriConnectionDBMS.esriDBMS_Oracle:
                        strReturn = strDBMSDateTime.Substring(9, 19);
                        break;
                    case esriConnectionDBMS.esriDBMS_Informix:
                    case esriConnectionDBMS.esriDBMS_DB2:
                        strReturn = strDBMSDateTime.Substring(6, 19);
                        break;
                    default:
                        strReturn = strDBMSDateTime.Substring(1, 19);
                        break;
                }
            }
            else
            {
                strReturn = strDBMSDateTime.Substring(1, 19);
            }
            // A fresh format info with the query patterns gives Parse the same date and time
            // layouts that GenerateDBMSDate writes.
            DateTimeFormatInfo customFormat = new DateTimeFormatInfo();
            customFormat.ShortDatePattern = Constants.QUERY_SHORT_DATE_FORMAT;
            customFormat.ShortTimePattern = Constants.QUERY_SHORT_TIME_FORMAT;
            return DateTime.Parse(strReturn, customFormat);
        }

        /// <summary>
        /// Indicates whether a test version of the ArcGIS 10 Infragistics UI controls should be used
        /// </summary>
        /// <returns>Returns True, if the 10 Infragistics test controls should be used</returns>
        public static bool GetShowInfragisticsCustomize()
        {
            // Reads a flag from the machine settings key. It returns true only for the value "Yes"
            // in any letter case. A missing key (null pReg throws on GetValue), a missing value or
            // a non-string value all give false, and the key is closed in finally.
            bool bRetVal = false;

            Microsoft.Win32.RegistryKey pReg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Constants.LOCALMACHINE_JTX_KEY);
            try
            {
                string strVal = (string)pReg.GetValue(Constants.SHOW_INFRACUSTOMIZE_KEY);
                if (!string.IsNullOrEmpty(strVal) && strVal.Equals("Yes", StringComparison.OrdinalIgnoreCase))
                {
                    bRetVal = true;
                }
            }
            catch (Exception)
            {
                bRetVal = false;
            }
            finally
            {
                if (pReg != null)
                {
                    pReg.Close();
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Widens a string field only when the names match ignoring case, both fields are strings
        /// and the existing length is smaller. In every other case it does nothing and returns
        /// true. The steps are: cache OBJECTID to value, release the cursor, delete the field,
        /// re-add it with the expected length, then write every cached value back by OBJECTID.
        /// Between DeleteField and the last Store the values exist only in dsOldValues.
        /// </summary>
        public static bool UpgradeTableField(IWorkspace ipWorkspace, ITable ipTable, IField ipExpectedField, IField ipExistingField, bool bReportErrors)
        {
            try
            {
                if (ipExpectedField.Name.Equals(ipExistingField.Name, StringComparison.OrdinalIgnoreCase) == true && ipExpectedField.Type == esriFieldType.esriFieldTypeString && ipExistingField.Type == esriFieldType.esriFieldTypeString && ipExistingField.Length < ipExpectedField.Length)
                {
                    // ArcObjects does not allow a field to be altered.
                    // So we have to do it the long way by keeping the values, deleting and recreating the field
                    // and then storing the values again

                    IQueryFilter ipQueryFilter = new QueryFilterClass();
                    // Only OBJECTID and the field being widened are fetched, and the empty where
                    // clause selects every row.
                    ipQueryFilter.AddField("OBJECTID");
                    ipQueryFilter.AddField(ipExistingField.Name);
                    ipQueryFilter.WhereClause = "";
                    ICursor ipCursor = ipTable.Search(ipQueryFilter, false);

                    // The values are kept as read, so that a null stays a null
                    Dictionary<int, object> dsOldValues = new Dictionary<int, object>();

                    IRow row = null;
                    while ((row = ipCursor.NextRow()) != null)
                    {
                        int lOID = row.OID;
                        // The expected name finds the existing field, because the names already
                        // matched ignoring case.
                        object objValue = row.get_Value(ipCursor.FindField(ipExpectedField.Name));
                        dsOldValues.Add(lOID, objValue);
                    }

                    // Release the search cursor, so that it holds no lock on the table while the field is deleted
                    if (System.Runtime.InteropServices.Marshal.IsComObject(ipCursor))
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(ipCursor);
                    }

                    // Remove the field
                    ipTable.DeleteField(ipExistingField);

                    // Now resize the field to the correct size before adding it
                    ((IFieldEdit)ipExistingField).Length = ipExpectedField.Length;
                    // The existing field object was edited through IFieldEdit before being added
                    // back, so it keeps its other properties and only its length changes.
                    ipTable.AddField(ipExistingField);

                    ipQueryFilter = new QueryFilterClass();
                    ipQueryFilter.AddField("OBJECTID");
                    ipQueryFilter.AddField(ipExistingField.Name);
                    ipQueryFilter.WhereClause = "";
                    // An update cursor over the re-created field. Each row gets back the value
                    // cached under its own OID and is stored one by one.
                    ipCursor = ipTable.Update(ipQueryFilter, false);
                    while ((row = ipCursor.NextRow()) != null)
                    {
                        int lOID = row.OID;
                        object objValue = dsOldValues[lOID];

                        row.set_Value(ipCursor.FindField(ipExpectedField.Name), objValue);
                        row.Store();
                    }
                    if (System.Runtime.InteropServices.Marshal.IsComObject(ipCursor))
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(ipCursor);
                    }
                }
            }
            catch (Exception error)
            {
                // With bReportErrors set, a message is shown only outside a server context and
                // false is returned. Without it, the exception goes back to the caller.
                if (bReportErrors == true)
                {
                    if (!IsServer())
                    {
                        string strDisplayInfo = String.Format(ESRI.ArcGIS.JTX.CommonUtilities.Properties.Resources.UpgradeTableFieldError, ipExpectedField.Name, ((IDataset)ipTable).Name, error.Message);
                        System.Windows.Forms.MessageBox.Show(strDisplayInfo);
                    }
                    return false;
                }
                throw error;
            }
            return true;
        }

        /// <summary>
        /// Upgrades the Job Extension tables to have at least the proposed fields
        /// </summary>
        /// <param name="ipWorkspace"></param>
        /// <param name="ipTable"></param>
        /// <param name="ipExpectedFields"></param>
        public static void UpgradeTable(IWorkspace ipWorkspace, ITable ipTable, IFields ipExpectedFields)
        {
            // Makes the table hold every expected field. A missing GlobalID field is added through
            // IClassSchemaEdit3, a missing geometry field throws, and any other missing field is
            // added as given. An existing field is passed to UpgradeTableField with reporting off,
            // so its errors propagate. Nothing here catches them, so the first failure stops the
            // loop and leaves earlier fields already changed.
            int lFieldCount = ipExpectedFields.FieldCount;
            for (int fieldIndex = 0; fieldIndex < lFieldCount; fieldIndex++)
            {
                IField ipExpectedField = ipExpectedFields.get_Field(fieldIndex);
                int existingFieldIndex = ipTable.FindField(ipExpectedField.Name);
                if (existingFieldIndex < 0)
                {
                    // The Job Manager does not have this field, so add it
                    // NOTE: This only works if the field is not a geometry field
                    if (ipExpectedField.Type == esriFieldType.esriFieldTypeGlobalID)
                    {
                        ((IClassSchemaEdit3)ipTable).AddGlobalID(ipExpectedField.Name);
                    }
                    else if (ipExpectedField.Type == esriFieldType.esriFieldTypeGeometry)
                    {
                        throw (new Exception(ESRI.ArcGIS.JTX.CommonUtilities.Properties.Resources.UpgradeTableAddShapeError));
                    }
                    else
                    {
                        ipTable.AddField(ipExpectedField);
                    }
                }
                else
                {
                    IField ipExistingField = ipTable.Fields.get_Field(existingFieldIndex);
                    UpgradeTableField(ipWorkspace, ipTable, ipExpectedField, ipExistingField, false);
                }
            }
        }
        #region encryption

        /// <summary>
        /// Encrypt a byte array into a byte array using a key and an IV 
        /// </summary>
        /// <param name="clearData"></param>
        /// <param name="Key"></param>
        /// <param name="IV"></param>
        /// <returns></returns>
        public static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
        {
            // Uses the Rijndael defaults of CBC mode and PKCS7 padding. Key must be 16, 24 or 32
            // bytes and IV must match the 16-byte block. Close must run before ToArray because it
            // writes the final padded block. The output is a multiple of 16 bytes: 5 input bytes
            // give 16, and 16 give 32.
            MemoryStream ms = new MemoryStream();
            System.Security.Cryptography.Rijndael alg = System.Security.Cryptography.Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);

            cs.Write(clearData, 0, clearData.Length);
            cs.Close();

            return ms.ToArray();
        }

        /// <summary>
        /// Encrypt a string into a string using a password 
        ///    Uses Encrypt(byte[], byte[], byte[])
        /// </summary>
        /// <param name="clearText"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public static string Encrypt(string clearText, string Password)
        {
            // Encodes the text as UTF-16 and derives a key and IV from the password. The first
            // GetBytes(32) is the key and the following GetBytes(16) the IV, because successive
            // calls continue one byte stream. Decrypt uses the same salt bytes and call order. For
            // example "abc" is 6 bytes, encrypts to 16 and becomes 24 Base64 characters.
            byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(clearText);
            System.Security.Cryptography.PasswordDeriveBytes pdb = new System.Security.Cryptography.PasswordDeriveBytes(Password, new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c });
            return System.Convert.ToBase64String(Encrypt(clearBytes, pdb.GetBytes(32), pdb.GetBytes(16)));
        }

        /// <summary>
        /// Decrypt a byte array into a byte array using a key and an IV 
        /// </summary>
        /// <param name="cipherData"></param>
        /// <param name="Key"></param>
        /// <param name="IV"></param>
        /// <returns></returns>
        public static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
        {
            // Decrypts with a write-mode CryptoStream. Padding is checked when the stream is
            // closed, so a wrong key or damaged input usually surfaces at Close as a
            // CryptographicException.
            MemoryStream ms = new MemoryStream();
            System.Security.Cryptography.Rijndael alg = System.Security.Cryptography.Rijndael.Create();

            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);

            cs.Write(cipherData, 0, cipherData.Length);
            cs.Close();

            return ms.ToArray();
        }

        /// <summary>
        /// Decrypt a string into a string using a password 
        /// </summary>
        /// <param name="cipherText"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public static string Decrypt(string cipherText, string Password)
        {
            // Invalid Base64 throws FormatException before any key derivation.
            byte[] cipherBytes = Convert.FromBase64String(cipherText);

            // Must match the salt, key length, IV length and GetBytes order used by the string
            // Encrypt, or the derived key and IV differ.
            System.Security.Cryptography.PasswordDeriveBytes pdb = new System.Security.Cryptography.PasswordDeriveBytes(Password, new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c });

            byte[] decryptedData = Decrypt(cipherBytes, pdb.GetBytes(32), pdb.GetBytes(16));

            // UTF-16 decoding mirrors the encoding used in the string Encrypt.
            return System.Text.Encoding.Unicode.GetString(decryptedData);
        }

        #endregion encryption

        /// <summary>
        /// Maps each execution type to its localized label, with the Unknown text for unlisted
        /// values. The method type uses the custom step object label.
        /// </summary>
        public static string ExecutionTypeToString(jtxExecutionType jtxExecutionType)
        {
            switch (jtxExecutionType)
            {
                case jtxExecutionType.jtxExecutionTypeExecutable:
                    return ESRI.ArcGIS.JTX.CommonUtilities.Properties.Resources.ExecutableExecutionType;
                case jtxExecutionType.jtxExecutionTypeFile:
                    return ESRI.ArcGIS.JTX.CommonUtilities.Properties.Resources.FileExecutionType;
                case jtxExecutionType.jtxExecutionTypeMethod:
                    return ESRI.ArcGIS.JTX.CommonUtilities.Properties.Resources.CustomStepObjectExecutionType;
                case jtxExecutionType.jtxExecutionTypeProcedure:
                    return ESRI.ArcGIS.JTX.CommonUtilities.Properties.Resources.ProceduralExecutionType;
                case jtxExecutionType.jtxExecutionTypeQuestion:
                    return ESRI.ArcGIS.JTX.CommonUtilities.Properties.Resources.QuestionExecutionType;
                case jtxExecutionType.jtxExecutionTypeURL:
                    return ESRI.ArcGIS.JTX.CommonUtilities.Properties.Resources.URLExecutionType;
                default:
                    return ESRI.ArcGIS.JTX.CommonUtilities.Properties.Resources.Unknown;
            }
        }

        /// <summary>
        /// Maps each platform to its localized label. The client value uses the desktop label, and
        /// unlisted values get the Unknown text.
        /// </summary>
        public static string StepTypePlatformToString(jtxStepTypePlatform jtxStepTypePlatform)
        {
            switch (jtxStepTypePlatform)
            {
                case jtxStepTypePlatform.jtxStepTypePlatformBoth:
                    return ESRI.ArcGIS.JTX.CommonUtilities.Properties.Resources.BothPlatformType;
                case jtxStepTypePlatform.jtxStepTypePlatformClient:
                    return ESRI.ArcGIS.JTX.CommonUtilities.Properties.Resources.DesktopPlatformType;
                case jtxStepTypePlatform.jtxStepTypePlatformServer:
                    return ESRI.ArcGIS.JTX.CommonUtilities.Properties.Resources.ServerPlatformType;
                default:
                    return ESRI.ArcGIS.JTX.CommonUtilities.Properties.Resources.Unknown;
            }
        }

        /// <summary>
        /// Gets the product code of the product behind this component from different sources
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// This gets the value from the following sources in order until it 
        /// finds a value: 
        /// SOFTWARE_CLASS environment variable,
        /// SOFTWARE_CLASS registry key,
        /// basic license fallback</remarks>
        public static esriLicenseProductCode GetDefaultProductCode()
        {
            // try environment variable
            string strValue = System.Environment.GetEnvironmentVariable(Constants.EnvESRISoftwareClass);
            // The environment variable wins when it is set and not empty. Otherwise the registry
            // is read, and a missing key gives Basic at once.
            if (strValue == null || strValue == "")
            {
                // try registry key
                Microsoft.Win32.RegistryKey pReg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\ESRI\\License10.8");
                if (pReg == null)
                {
                    return esriLicenseProductCode.esriLicenseProductCodeBasic;
                }
                // A missing value defaults to "VIEWER", which maps to Basic.
                strValue = (string)pReg.GetValue("SOFTWARE_CLASS", "VIEWER");
            }

            // translate to product code
            strValue = strValue.Trim();
            // Matching ignores case and surrounding spaces: PROFESSIONAL gives Advanced, EDITOR
            // gives Standard, and VIEWER or any other text gives Basic.
            if (strValue.Equals("PROFESSIONAL", StringComparison.OrdinalIgnoreCase)) { return esriLicenseProductCode.esriLicenseProductCodeAdvanced; }
            else if (strValue.Equals("EDITOR", StringComparison.OrdinalIgnoreCase)) { return esriLicenseProductCode.esriLicenseProductCodeStandard; }
            else if (strValue.Equals("VIEWER", StringComparison.OrdinalIgnoreCase)) { return esriLicenseProductCode.esriLicenseProductCodeBasic; }
            else // default
            {
                return esriLicenseProductCode.esriLicenseProductCodeBasic;
            }
        }
        #endregion Database routines

        #region Configuration routines

        /// <summary>
        /// Get the directory where the Job Extension was installed
        /// </summary>
        public static string GetJTXInstallDirectory()
        {
            // A missing key returns "..". A missing value under an existing key returns null
            // without an exception, because casting null to string succeeds.
            try
            {
                return ((string)GetJTXMachineValue(Constants.INSTALLDIR_KEY));
            }
            catch (Exception)
            {
                return ("..");
            }
        }

        /// <summary>
        /// Find the Log Level to use for the Job Extension
        /// </summary>
        public static int GetJTXLogLevel()
        {
            // The unboxing cast needs a DWORD value. A missing key, a missing value or another
            // value type falls back to the general information level.
            try
            {
                return ((int)GetJTXMachineValue(Constants.LOGLEVEL_KEY));
            }
            catch (Exception)
            {
                return ((int)jtxLogLevel.jtxLogLevelGeneralInformation);
            }
        }

        /// <summary>
        /// Opens the per-user key for writing, creating it if absent, and writes every name in
        /// PROPERTY_STORED_PROPS. Names missing from pProps are written as empty strings, so values
        /// from an earlier save do not survive. Failures are logged to pDB with code 500 when pDB
        /// is given, and the key is always closed.
        /// </summary>
        public static void StoreConnProp(IPropertySet pProps, IJTXDatabase pDB)
        {
            Microsoft.Win32.RegistryKey pConnKey = null;
            try
            {
                pConnKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Constants.CURRENT_USER_JTX_KEY + "\\" + Constants.WMX_CONN_FACTORY_KEY, true);
                if (pConnKey == null)
                {
                    pConnKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Constants.CURRENT_USER_JTX_KEY + "\\" + Constants.WMX_CONN_FACTORY_KEY);
                }

                Dictionary<string, string> dict = SystemUtilities.PropertySetToDictionary(pProps);
                foreach (string sProp in Constants.PROPERTY_STORED_PROPS)
                {
                    string strVal;
                    if (dict.ContainsKey(sProp))
                    {
                        strVal = dict[sProp];
                    }
                    else
                    {
                        strVal = "";
                    }
                    pConnKey.SetValue(sProp, strVal, Microsoft.Win32.RegistryValueKind.String);
                }
            }
            catch (Exception e)
            {
                if (pDB != null) { pDB.LogMessage((int)jtxLogLevel.jtxLogLevelGeneralError, 500, "Could not store last used connection properties to the registry: " + e.Message); }
            }
            finally
            {
                if (pConnKey != null)
                {
                    pConnKey.Close();
                }
            }
        }
        /// <summary>
        /// Returns an empty property set when the per-user key is absent. Otherwise it copies each
        /// stored name that has a string value, including the empty strings StoreConnProp writes
        /// for absent properties.
        /// </summary>
        public static IPropertySet RetrieveConnProps(IJTXDatabase pDB)
        {
            IPropertySet props = new PropertySetClass();
            Microsoft.Win32.RegistryKey pConnKey = null;
            try
            {
                pConnKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Constants.CURRENT_USER_JTX_KEY + "\\" + Constants.WMX_CONN_FACTORY_KEY);
                if (pConnKey == null)
                {
                    return props;
                }

                string sVal;
                foreach (string sProp in Constants.PROPERTY_STORED_PROPS)
                {
                    sVal = pConnKey.GetValue(sProp) as string;
                    if (sVal != null)
                    {
                        props.SetProperty(sProp, sVal);
                    }
                }

                // Set authmode
                if (props.Count > 0)
                {
                    if (string.IsNullOrEmpty(pConnKey.GetValue(Constants.PROPERTY_USER) as string))
                    {
                        props.SetProperty(Constants.PROPERTY_AUTHMODE, "OSA");
                    }
                    else
                    {
                        props.SetProperty(Constants.PROPERTY_AUTHMODE, "DBMS");
                    }
                }
            }
            catch (Exception e)
            {
                // Logged with the same level and code as the store path, and the partially filled
                // set is still returned.
                if (pDB != null) { pDB.LogMessage((int)jtxLogLevel.jtxLogLevelGeneralError, 500, "Could not retrieve last used connection properties from the registry: " + e.Message); }
            }
            finally
            {
                if (pConnKey != null)
                {
                    pConnKey.Close();
                }
            }
            return props;
        }

        #endregion Configuration routines

        #region Localization routines

        /// <summary>
        /// Set locale for this thread to the current culture
        /// </summary>
        /// <remarks>
        /// Ensures that log message contents are correct
        /// </remarks>
        public static void SetLocale()
        {
            string strCultureName;
            string strUICultureName;
            // The culture lookup is outside the try, so a failure here reaches the caller.
            strUICultureName = ((IJTXSystemUtilities2)(new JTXUtilityClass())).GetCurrentUICulture(out strCultureName);
            try
            {
                // Setting the .NET thread cultures comes before the ArcGIS locale calls. If
                // creating either CultureInfo throws, the catch skips the remaining steps
                // silently.
                System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo(strCultureName);
                System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(strUICultureName);
                ArcGISLocaleClass pLocale = new ArcGISLocaleClass();
                pLocale.SetLocale();
                pLocale.SetThreadLocale();
                pLocale.SetThreadUILocale();
            }
            catch (Exception)
            {
            }
        }

        #endregion Localization routines

        /// <summary>
        /// Opens the help file through its shell association, and does nothing when GetHelpLocation
        /// returns null or empty.
        /// </summary>
        public static void InvokeHelp()
        {
            string strHelpFile = GetHelpLocation();
            if (!String.IsNullOrEmpty(strHelpFile))
            {
                Process.Start(strHelpFile);
            }
        }

        /// <summary>
        /// Mirrors GetJTXConfigFilePath under PATH_TO_HELP with HELPCHM_NAME: full UI culture
        /// folder, then neutral language folder, then the base help folder returned without an
        /// existence check. Only the part inside the try returns null on error. Exceptions from the
        /// culture lookup or the first path build reach the caller.
        /// </summary>
        public static string GetHelpLocation()
        {
            string strUICultureName;
            string strCultureName;
            strUICultureName = ((IJTXSystemUtilities2)(new JTXUtilityClass())).GetCurrentUICulture(out strCultureName);

            string strInstallDir = GetJTXInstallDirectory();
            string strHelpFile = System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(strInstallDir, Constants.PATH_TO_HELP), strUICultureName), Constants.HELPCHM_NAME);

            try
            {
                if (System.IO.File.Exists(strHelpFile)) { return strHelpFile; }

                // See if we can use a more generisized language
                if (strUICultureName.Contains("-"))
                {
                    // Keeps the text before the first hyphen, so "pt-BR" falls back to the "pt"
                    // folder.
                    string strUICulture = strUICultureName.Substring(0, strUICultureName.IndexOf("-"));
                    strHelpFile = System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(strInstallDir, Constants.PATH_TO_HELP), strUICulture), Constants.HELPCHM_NAME);
                    if (System.IO.File.Exists(strHelpFile)) { return strHelpFile; }
                }

                // If we made it here, default to the base help folder
                return System.IO.Path.Combine(System.IO.Path.Combine(strInstallDir, Constants.PATH_TO_HELP), Constants.HELPCHM_NAME);
            }
            catch
            {
                return null;
            }
        }

        #endregion Public utility methods

        /// <summary>
        /// Returns the opening of a string literal for the workspace's DBMS: "N'" for every DBMS
        /// except Informix, which gets a plain quote. Any exception, such as a workspace that
        /// cannot be cast, keeps "N'". Marker plus text plus a closing quote gives N'abc'.
        /// </summary>
        public static string GetLiteralMarker(IWorkspace ipWS)
        {
            string strRetVal = "N'";
            try
            {
                if (((IDatabaseConnectionInfo2)ipWS).ConnectionDBMS == esriConnectionDBMS.esriDBMS_Informix)
                {
                    // Informix does not use the N prefix
                    strRetVal = "'";
                }
            }
            catch (Exception)
            {
            }
            return strRetVal;
        }

        /// <summary>
        /// True when the initialized product is ArcGIS Server. If the check throws, it also answers
        /// true, so UpgradeTableField then shows no message box.
        /// </summary>
        public static bool IsServer()
        {
            ESRI.ArcGIS.esriSystem.IAoInitialize pInit = new ESRI.ArcGIS.esriSystem.AoInitializeClass();
            try
            {
                return pInit.InitializedProduct() == ESRI.ArcGIS.esriSystem.esriLicenseProductCode.esriLicenseProductCodeArcServer;
            }
            catch (Exception)
            {
                return true;
            }
        }
    }
}
