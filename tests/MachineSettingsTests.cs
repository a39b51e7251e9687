/*
 * Checks the JTXUtilities functions that read or change machine-wide state: component category
 * registration, Workflow Manager's registry settings and their fallbacks, and culture-specific
 * config and help paths. It also covers copying connection files from an earlier release, storing
 * the last connection, choosing the default product code and setting the thread's cultures. The
 * constructor points WMX_TEST_ROOT at a fresh temporary folder for registry values to name.
 * Dispose removes every key the tests may write, clears or restores the environment variables and
 * the static culture names, then deletes the folder. The Registry collection keeps these tests
 * from running in parallel with one another, since they share this state.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.CommonUtilities;
using Microsoft.Win32;
using Xunit;

namespace ESRI.ArcGIS.JTX.CommonUtilities.Tests
{
    /// <summary>
    /// Jobs that read and write the registry, the environment and Workflow Manager's language setting.
    /// Each test removes what it wrote.
    /// </summary>
    [Collection("Registry")]
    public class MachineSettingsTests : IDisposable
    {
        private const string CLASS_KEY = "CLSID\\{0B3E5C7A-1F2D-4E6B-9A8C-7D6E5F4A3B21}";
        private readonly string m_strRoot = Path.Combine(Path.GetTempPath(), "wmx-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Saved at construction so Dispose can put ALLUSERSPROFILE back after AddOldConnectionFile
        /// redirects it; restoring a null value removes the variable.
        /// </summary>
        private readonly string m_strAllUsers = Environment.GetEnvironmentVariable("ALLUSERSPROFILE");

        public MachineSettingsTests()
        {
            Directory.CreateDirectory(m_strRoot);
            // Registry values written as %WMX_TEST_ROOT%/... expand to this folder, as
            // ReadsMachineSettings checks.
            Environment.SetEnvironmentVariable("WMX_TEST_ROOT", m_strRoot);
        }

        public void Dispose()
        {
            // Each key is removed even if the test never wrote it, because DeleteKey tolerates
            // missing keys.
            DeleteKey(Registry.LocalMachine, Constants.LOCALMACHINE_JTX_KEY);
            DeleteKey(Registry.LocalMachine, Constants.JTXRegLicense);
            DeleteKey(Registry.CurrentUser, Constants.CURRENT_USER_JTX_KEY);
            DeleteKey(Registry.ClassesRoot, CLASS_KEY);
            // Category keys are removed for every JTXCATIDType value, not only the three that the
            // registration test writes.
            foreach (JTXUtilities.JTXCATIDType eType in Enum.GetValues(typeof(JTXUtilities.JTXCATIDType)))
            {
                DeleteKey(Registry.ClassesRoot, "Component Categories\\" + JTXUtilities.GetJTXCATIDString(eType));
            }
            Environment.SetEnvironmentVariable("WMX_TEST_ROOT", null);
            Environment.SetEnvironmentVariable(Constants.EnvESRISoftwareClass, null);
            Environment.SetEnvironmentVariable("ALLUSERSPROFILE", m_strAllUsers);
            JTXUtilityClass.UICultureName = CultureInfo.InstalledUICulture.Name;
            JTXUtilityClass.CultureName = CultureInfo.InstalledUICulture.Name;
            Directory.Delete(m_strRoot, true);
        }

        // Deletes the key, then each parent that it leaves empty
        private static void DeleteKey(RegistryKey pRoot, string strKey)
        {
            // With throwOnMissingSubKey set to false, a missing key is a no-op instead of an
            // ArgumentException.
            pRoot.DeleteSubKeyTree(strKey, false);
            // Walks up one level per pass: for A\B\C it checks A\B, then A, and stops at the first
            // parent that is missing or still has subkeys or values. The loop ends once no
            // backslash is left, when LastIndexOf returns -1.
            for (int i = strKey.LastIndexOf('\\'); i > 0; i = strKey.LastIndexOf('\\'))
            {
                strKey = strKey.Substring(0, i);
                using (RegistryKey pKey = pRoot.OpenSubKey(strKey))
                {
                    if (pKey == null || pKey.SubKeyCount > 0 || pKey.ValueCount > 0)
                    {
                        return;
                    }
                }
                // Runs only after the using block has closed the handle, and only on a parent
                // found empty.
                pRoot.DeleteSubKey(strKey);
            }
        }

        private static RegistryKey WMXKey()
        {
            // CreateSubKey opens the key, or creates it if it is absent, for writing; callers
            // dispose the returned key.
            return Registry.LocalMachine.CreateSubKey(Constants.LOCALMACHINE_JTX_KEY);
        }

        private string InRoot(params string[] strParts)
        {
            // Path.Combine drops empty parts, so AssertFilesOf("") yields the base config and Help
            // folders.
            return Path.Combine(m_strRoot, Path.Combine(strParts));
        }

        [Fact]
        public void RegistersAndUnregistersCustomStepsAndNotifiers()
        {
            // The register functions take the full path with the HKEY_CLASSES_ROOT prefix. Each
            // must add the category's key, whose 409 value holds the category name, and an entry
            // under the class's Implemented Categories.
            JTXUtilities.RegisterJTXCustomStep("HKEY_CLASSES_ROOT\\" + CLASS_KEY);
            JTXUtilities.RegisterSpatialNotifier("HKEY_CLASSES_ROOT\\" + CLASS_KEY);
            JTXUtilities.RegisterSpatialNotifierEditor("HKEY_CLASSES_ROOT\\" + CLASS_KEY);
            JTXUtilities.JTXCATIDType[] eTypes = { JTXUtilities.JTXCATIDType.CustomSteps, JTXUtilities.JTXCATIDType.SpatialNotifiers, JTXUtilities.JTXCATIDType.SpatialNotifierEditors };
            string[] strCategories = { "JTX Custom Steps", "JTX Spatial Notifiers", "JTX Spatial Notifier Editors" };
            for (int i = 0; i < eTypes.Length; i++)
            {
                string strCATID = JTXUtilities.GetJTXCATIDString(eTypes[i]);
                Assert.Equal(strCategories[i], Registry.ClassesRoot.OpenSubKey("Component Categories\\" + strCATID).GetValue("409"));
                Assert.NotNull(Registry.ClassesRoot.OpenSubKey(CLASS_KEY + "\\Implemented Categories\\" + strCATID));
            }

            JTXUtilities.UnregisterJTXCustomStep("HKEY_CLASSES_ROOT\\" + CLASS_KEY);
            JTXUtilities.UnregisterSpatialNotifier("HKEY_CLASSES_ROOT\\" + CLASS_KEY);
            JTXUtilities.UnregisterSpatialNotifierEditor("HKEY_CLASSES_ROOT\\" + CLASS_KEY);
            // Unregistering removes the category entries but leaves the Implemented Categories key
            // itself, so OpenSubKey must not return null here.
            Assert.Empty(Registry.ClassesRoot.OpenSubKey(CLASS_KEY + "\\Implemented Categories").GetSubKeyNames());
        }

        [Fact]
        public void UnknownCategoryTypeThrows()
        {
            Assert.Equal("{8DB27BC6-F7FA-4C12-9880-B9FEBB3729DD}", JTXUtilities.GetJTXCATIDString(JTXUtilities.JTXCATIDType.JobCallbacks));
            // Throws requires exactly System.Exception, not a subtype, for a value outside the
            // enum.
            Assert.Throws<Exception>(() => JTXUtilities.GetJTXCATIDString((JTXUtilities.JTXCATIDType)99));
        }

        [Fact]
        public void ReadsMachineSettings()
        {
            using (RegistryKey pKey = WMXKey())
            {
                pKey.SetValue(Constants.INSTALLDIR_KEY, m_strRoot);
                // Path values are stored with an environment variable and forward slashes; the
                // getters must expand them and return the form Path.Combine builds.
                pKey.SetValue(Constants.CONNPATH_KEY, "%WMX_TEST_ROOT%/conn");
                pKey.SetValue(Constants.JOBSPATH_KEY, "%WMX_TEST_ROOT%/jobs");
                pKey.SetValue(Constants.PACKAGESPATH_KEY, "%WMX_TEST_ROOT%/packages");
                pKey.SetValue(Constants.LOGLEVEL_KEY, 3, RegistryValueKind.DWord);
                pKey.SetValue(Constants.SHOW_INFRACUSTOMIZE_KEY, "yes");
            }

            Assert.Equal(m_strRoot, JTXUtilities.GetJTXInstallDirectory());
            Assert.Equal(InRoot("conn"), JTXUtilities.GetJTXConnectionDirectory());
            Assert.Equal(InRoot("jobs"), JTXUtilities.GetJTXJobsDirectory());
            Assert.Equal(InRoot("packages"), JTXUtilities.GetJTXPackagesDirectory());
            // The getters also create the directories they return, since none of them existed
            // before these calls.
            Assert.True(Directory.Exists(InRoot("conn")) && Directory.Exists(InRoot("jobs")) && Directory.Exists(InRoot("packages")));
            Assert.Equal(3, JTXUtilities.GetJTXLogLevel());
            Assert.True(JTXUtilities.GetShowInfragisticsCustomize());
        }

        [Fact]
        public void MissingSettingsFallBack()
        {
            Assert.Equal("..", JTXUtilities.GetJTXInstallDirectory());
            Assert.Equal("..", JTXUtilities.GetJTXConnectionDirectory());
            Assert.Equal("..", JTXUtilities.GetJTXJobsDirectory());
            Assert.Equal("..", JTXUtilities.GetJTXPackagesDirectory());
            Assert.Equal((int)jtxLogLevel.jtxLogLevelGeneralInformation, JTXUtilities.GetJTXLogLevel());
            Assert.False(JTXUtilities.GetShowInfragisticsCustomize());

            using (RegistryKey pKey = WMXKey())
            {
                pKey.SetValue(Constants.JOBSPATH_KEY, "%WMX_TEST_ROOT%/jobs");
            }
            // Without its own value, the packages directory falls back to the jobs directory
            // rather than "..". A key that lacks the customize value still reads false.
            Assert.Equal(InRoot("jobs"), JTXUtilities.GetJTXPackagesDirectory());
            Assert.False(JTXUtilities.GetShowInfragisticsCustomize());
        }

        // Installs Workflow Manager in the test folder, with French (Canada) as its language
        private void InstallFrenchCanadian()
        {
            using (RegistryKey pKey = WMXKey())
            {
                pKey.SetValue(Constants.INSTALLDIR_KEY, m_strRoot);
            }
            JTXUtilityClass.UICultureName = "fr-CA";
        }

        // Writes the config and help files into the language's folders
        private void AddLanguage(string strLanguage)
        {
            Directory.CreateDirectory(InRoot("config", strLanguage));
            Directory.CreateDirectory(InRoot("Help", strLanguage));
            File.WriteAllText(InRoot("config", strLanguage, "jtxuiconfig.xml"), "<config/>");
            File.WriteAllText(InRoot("Help", strLanguage, Constants.HELPCHM_NAME), "help");
        }

        // Asserts that the config and help files are those of the language's folders ("" for the base folders)
        private void AssertFilesOf(string strLanguage)
        {
            Assert.Equal(InRoot("config", strLanguage, "jtxuiconfig.xml"), JTXUtilities.GetJTXConfigFilePath());
            Assert.Equal(InRoot("Help", strLanguage, Constants.HELPCHM_NAME), JTXUtilities.GetHelpLocation());
        }

        [Fact]
        public void ConfigAndHelpFilesOfTheCulture()
        {
            InstallFrenchCanadian();
            AddLanguage("fr-CA");
            AssertFilesOf("fr-CA");
        }

        [Fact]
        public void ConfigAndHelpFilesFallBackToTheNeutralLanguageThenTheBase()
        {
            InstallFrenchCanadian();
            // No language folders exist yet, so both paths fall back to the base folders, even
            // though no file exists there.
            AssertFilesOf("");
            AddLanguage("fr");
            // Once the neutral fr folders exist they win over the base, giving the order fr-CA,
            // fr, then base.
            AssertFilesOf("fr");
        }

        // A connection file of release 10.7 under ALLUSERSPROFILE, and the new connection folder in the settings
        private void AddOldConnectionFile()
        {
            // Redirecting ALLUSERSPROFILE makes the search for earlier releases look under the
            // temp folder's ESRI\WMX tree.
            Environment.SetEnvironmentVariable("ALLUSERSPROFILE", m_strRoot);
            Directory.CreateDirectory(InRoot("ESRI\\WMX\\10.7\\Database"));
            File.WriteAllText(InRoot("ESRI\\WMX\\10.7\\Database", "repository.jtc"), "10.7");
            using (RegistryKey pKey = WMXKey())
            {
                // The configured connection folder does not exist yet, which is what allows the
                // copy.
                pKey.SetValue(Constants.CONNPATH_KEY, InRoot("conn"));
            }
        }

        [Fact]
        public void ConnectionFilesOfTheNewestEarlierReleaseAreCopied()
        {
            AddOldConnectionFile();
            // notes.txt lacks the .jtc extension and 10.6 is older than 10.7, so neither may reach
            // the new folder.
            File.WriteAllText(InRoot("ESRI\\WMX\\10.7\\Database", "notes.txt"), "not a connection");
            Directory.CreateDirectory(InRoot("ESRI\\WMX\\10.6\\Database"));
            File.WriteAllText(InRoot("ESRI\\WMX\\10.6\\Database", "older.jtc"), "10.6");

            JTXUtilities.CopyExistingConnectionFiles();

            Assert.Equal("10.7", File.ReadAllText(InRoot("conn", "repository.jtc")));
            // The copy creates the connection folder, which ends up holding only repository.jtc.
            Assert.Equal(new[] { InRoot("conn", "repository.jtc") }, Directory.GetFiles(InRoot("conn")));
        }

        [Fact]
        public void ExistingConnectionFolderGetsNothing()
        {
            AddOldConnectionFile();
            // An existing connection folder blocks the copy, even when it is empty.
            Directory.CreateDirectory(InRoot("conn"));

            JTXUtilities.CopyExistingConnectionFiles();

            Assert.Empty(Directory.GetFiles(InRoot("conn")));
        }

        [Fact]
        public void LastConnectionComesBack()
        {
            IPropertySet pProps = new PropertySetClass();
            pProps.SetProperty("DBCLIENT", "sqlserver");
            pProps.SetProperty("DB_CONNECTION_PROPERTIES", "gisserver");
            pProps.SetProperty("DATABASE", "gis");
            pProps.SetProperty("user", "editor");
            pProps.SetProperty("PASSWORD", "not kept");
            // Both calls pass null as the second argument, so they must reach the same stored
            // properties.
            JTXUtilities.StoreConnProp(pProps, null);

            IPropertySet pBack = JTXUtilities.RetrieveConnProps(null);

            Assert.Equal("sqlserver", pBack.GetProperty("DBCLIENT"));
            Assert.Equal("gisserver", pBack.GetProperty("DB_CONNECTION_PROPERTIES"));
            Assert.Equal("gis", pBack.GetProperty("DATABASE"));
            // The property set as "user" comes back under "USER", and a given user yields DBMS
            // authentication.
            Assert.Equal("editor", pBack.GetProperty("USER"));
            Assert.Equal("DBMS", pBack.GetProperty("AUTHENTICATION_MODE"));
            // The password is not stored, and reading a name absent from the property set raises a
            // COMException.
            Assert.Throws<COMException>(() => pBack.GetProperty("PASSWORD"));
        }

        [Fact]
        public void ConnectionWithoutUserIsOSAAndNothingStoredIsEmpty()
        {
            // Before anything is stored the result is an empty set, not null.
            Assert.Equal(0, JTXUtilities.RetrieveConnProps(null).Count);

            IPropertySet pProps = new PropertySetClass();
            pProps.SetProperty("DBCLIENT", "sqlserver");
            JTXUtilities.StoreConnProp(pProps, null);

            IPropertySet pBack = JTXUtilities.RetrieveConnProps(null);
            Assert.Equal("", pBack.GetProperty("USER"));
            // Without a user name, the user reads back as an empty string and the authentication
            // as OSA.
            Assert.Equal("OSA", pBack.GetProperty("AUTHENTICATION_MODE"));
        }

        [Fact]
        public void ProductCodeFromTheSoftwareClass()
        {
            // Spaces and lowercase in the value must not matter: it still maps to Advanced, and
            // IsServer then reports true.
            Environment.SetEnvironmentVariable(Constants.EnvESRISoftwareClass, " professional ");
            Assert.Equal(esriLicenseProductCode.esriLicenseProductCodeAdvanced, JTXUtilities.GetDefaultProductCode());
            Assert.True(JTXUtilities.IsServer());
        }

        [Fact]
        public void ProductCodeFromTheLicenseKeyElseBasic()
        {
            // With neither the environment variable nor the license key set, the code is Basic.
            Assert.Equal(esriLicenseProductCode.esriLicenseProductCodeBasic, JTXUtilities.GetDefaultProductCode());
            using (RegistryKey pKey = Registry.LocalMachine.CreateSubKey(Constants.JTXRegLicense))
            {
                pKey.SetValue("SOFTWARE_CLASS", "EDITOR");
                // The key's SOFTWARE_CLASS value is read on each call: EDITOR gives Standard and
                // ARCINFO gives Basic.
                Assert.Equal(esriLicenseProductCode.esriLicenseProductCodeStandard, JTXUtilities.GetDefaultProductCode());
                pKey.SetValue("SOFTWARE_CLASS", "ARCINFO");
                Assert.Equal(esriLicenseProductCode.esriLicenseProductCodeBasic, JTXUtilities.GetDefaultProductCode());
            }
        }

        [Fact]
        public void LocaleIsWorkflowManagersCulture()
        {
            // The thread's cultures are saved and restored in finally, since xUnit may run later
            // tests on the same thread.
            CultureInfo pCulture = Thread.CurrentThread.CurrentCulture;
            CultureInfo pUICulture = Thread.CurrentThread.CurrentUICulture;
            JTXUtilityClass.UICultureName = "de-DE";
            JTXUtilityClass.CultureName = "fr-FR";
            try
            {
                // SetLocale applies CultureName to CurrentCulture and UICultureName to
                // CurrentUICulture, as the two different values show.
                JTXUtilities.SetLocale();
                Assert.Equal("fr-FR", Thread.CurrentThread.CurrentCulture.Name);
                Assert.Equal("de-DE", Thread.CurrentThread.CurrentUICulture.Name);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = pCulture;
                Thread.CurrentThread.CurrentUICulture = pUICulture;
            }
        }
    }
}
