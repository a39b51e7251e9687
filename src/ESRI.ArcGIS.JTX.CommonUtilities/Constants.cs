/*
 * Holds the names and fixed values that the Workflow Manager code shares: database table and
 * column names, property and privilege keys, activity and notification type names, registry paths,
 * toolbox and server-object setting names, and a few default colours and formats. The class has no
 * methods. A few arrays are built from the string fields declared above them, so they hold copies
 * of those values taken when the class is initialised. TabNames and TabPropertyKeys are two
 * parallel arrays that line up by index, so a change to one must be mirrored at the same position
 * in the other.
 */
using System;
using System.Linq;
using ESRI.ArcGIS.JTX.CommonUtilities.Properties;

namespace ESRI.ArcGIS.JTX.CommonUtilities {
  /// <summary>
  /// Workflow Manager utility constants.
  /// </summary>
  public static class Constants {
    /// <summary>
    /// Used to access Job Manager key from registry
    /// </summary>
    public const string JTXRegLicense = @"SOFTWARE\ESRI\License10.8";

    /// <summary>
    /// Used to access the ArcGIS system temp path.
    /// </summary>
    public const string ARCCATALOG_TEMP_PATH = @"\ESRI\Desktop10.8\ArcCatalog";

    /// <summary>
    /// string to set to the property name in JTX_PROPERTY table for AOI Buffer.
    /// </summary>
    public const string JTX_PROPERTY_RESTRICT_AOI_BUFFER = "RESTRICT_AOI_BUFFER";

    /// <summary>
    /// string to set to the property name in JTX_PROPERTY table for AOI Buffer Units.
    /// </summary>
    public const string JTX_PROPERTY_RESTRICT_AOI_BUFFER_UNITS = "RESTRICT_AOI_BUFFER_UNITS";

    /// <summary>
    /// The const strings above are compiled into every assembly that reads them, so changing one
    /// means rebuilding those callers. From here down, every field is static instead, and is read
    /// at run time. C# runs these initialisers once, in declaration order, when the class is first
    /// used. An array that refers to another field therefore has to be declared after that field,
    /// or it will capture a null.
    /// </summary>
    public static string JTX_TABLE_JTX_USERS_TABLE = "JTX_USERS";
    public static string JTX_TABLE_JTX_USER_GROUPS_TABLE = "JTX_USER_GROUPS";
    public static string JTX_TABLE_JTX_USER_GROUP_XREF_TABLE = "JTX_USER_GROUP_XREF";
    public static string JTX_TABLE_JTX_PRIVILEGES_TABLE = "JTX_PRIVILEGES";
    public static string JTX_TABLE_JTX_PRIV_XREF_TABLE = "JTX_PRIV_XREF";
    public static string JTX_TABLE_JTX_ACTIVITY_TYPES_TABLE = "JTX_ACTIVITY_TYPES";
    public static string JTX_TABLE_JTX_JOB_ATTACHMENTS_TABLE = "JTX_JOB_ATTACHMENTS";
    public static string JTX_TABLE_JTX_HOLD_TYPES_TABLE = "JTX_HOLD_TYPES";
    /// <summary>
    /// The field name says statuses, but the table name stored here is the singular JTX_STATUS. Use
    /// the value exactly as written.
    /// </summary>
    public static string JTX_TABLE_JTX_STATUSES_TABLE = "JTX_STATUS";
    public static string JTX_TABLE_JTX_JOB_TYPES_TABLE = "JTX_JOB_TYPES";
    public static string JTX_TABLE_JTX_JOBS_TABLE = "JTX_JOBS";
    public static string JTX_TABLE_JTX_JOBS_AOI_TABLE = "JTX_JOBS_AOI";
    public static string JTX_TABLE_JTX_JOBS_POI_TABLE = "JTX_JOBS_POI";
    /// <summary>
    /// The table name is JTX_PRIORITY even though the field name says priorities.
    /// </summary>
    public static string JTX_TABLE_JTX_PRIORITIES_TABLE = "JTX_PRIORITY";
    public static string JTX_TABLE_JTX_JOB_DATA_TABLE = "JTX_JOB_DATA";
    public static string JTX_TABLE_JTX_JOB_HOLDS_TABLE = "JTX_JOB_HOLDS";
    public static string JTX_TABLE_JTX_HISTORY_TABLE = "JTX_HISTORY";
    /// <summary>
    /// The table name is the singular JTX_STEP_TYPE even though the field name is plural.
    /// </summary>
    public static string JTX_TABLE_JTX_STEP_TYPES_TABLE = "JTX_STEP_TYPE";
    public static string JTX_TABLE_JTX_JOB_STEP_TABLE = "JTX_JOB_STEP";
    public static string JTX_TABLE_JTX_JOB_TYPE_STEP_TABLE = "JTX_JOB_TYPE_STEP";
    public static string JTX_TABLE_JTX_STEP_STATUS_TABLE = "JTX_STEP_STATUS";
    public static string JTX_TABLE_JTX_JOB_STEP_XREF_TABLE = "JTX_JOB_STEP_XREF";
    public static string JTX_TABLE_JTX_JOB_TYPE_STEP_XREF_TABLE = "JTX_JOB_TYPE_STEP_XREF";
    public static string JTX_TABLE_JTX_JOB_QUERIES_TABLE = "JTX_JOB_QUERIES";
    public static string JTX_TABLE_JTX_QUERY_OWNERS_TABLE = "JTX_QUERY_OWNERS";
    public static string JTX_TABLE_JTX_QUERY_CONTAINERS_TABLE = "JTX_QUERY_CONTAINERS";
    public static string JTX_TABLE_JTX_AUX_PROPS_TABLE = "JTX_AUX_PROPS";
    /// <summary>
    /// The field says dependency, but the stored table name is the plural JTX_JOB_DEPENDENCIES.
    /// </summary>
    public static string JTX_TABLE_JTX_JOB_DEPENDENCY_TABLE = "JTX_JOB_DEPENDENCIES";
    public static string JTX_TABLE_JTX_STATUS_HIST = "JTX_STATUS_HIST";
    /// <summary>
    /// The general property table is JTX_PROPERTIES. Its key and value columns are named by
    /// FIELD_JTX_PROPERTIES_PROP_NAME and FIELD_JTX_PROPERTIES_VALUE further down.
    /// </summary>
    public static string JTX_TABLE_JTX_PROPERTIES_TABLE = "JTX_PROPERTIES";
    public static string JTX_TABLE_JTX_NOTIFICATIONS = "JTX_NOTIFICATIONS";
    public static string JTX_TABLE_JTX_NOTIFICATION_SUBSCRIBERS = "JTX_NOTIFICATION_SUBSCRIBERS";
    public static string JTX_TABLE_JTX_TOKEN_PARSERS_TABLE = "JTX_TOKEN_PARSERS";
    public static string JTX_TABLE_JTX_JOB_TYPE_REL_CLASSES_TABLE = "JTX_JOB_TYPE_REL_CLASSES";
    public static string JTX_TABLE_JTX_PROP_RELATIONSHIPS_TABLE = "JTX_PROP_RELATIONSHIPS";
    public static string JTX_TABLE_JTX_JOB_TYPE_BLOB_TABLE = "JTX_JOB_TYPE_BLOB";
    public static string JTX_TABLE_JTX_JOB_BLOB_TABLE = "JTX_JOB_BLOB";
    public static string JTX_TABLE_JTX_JOBS_DB_TABLE = "JTX_JOBS_DB";
    public static string JTX_TABLE_JTX_REPORTS_TABLE = "JTX_REPORTS";
    public static string JTX_TABLE_JTX_REPORT_QUERIES_TABLE = "JTX_REPORT_QUERIES";
    public static string JTX_TABLE_JTX_JOB_FILTERS_TABLE = "JTX_JOB_FILTERS";
    public static string JTX_TABLE_JTX_JOB_FILTER_XREF_TABLE = "JTX_JOB_FILTER_XREF";
    public static string JTX_TABLE_JTX_USER_GROUP_JOB_FILTERS_TABLE = "JTX_USER_GROUP_JOB_FILTERS";
    public static string JTX_TABLE_JTX_DATABASE_SCHEMA = "JTX_DATABASE_SCHEMA";
    /// <summary>
    /// The field name repeats TABLE, but the value is simply JTX_TASK_ASSISTANT_WORKFLOWS.
    /// </summary>
    public static string JTX_TABLE_JTX_TABLE_TASK_ASSISTANT_WORKFLOWS = "JTX_TASK_ASSISTANT_WORKFLOWS";
    public static string JTX_TABLE_JTX_JOB_TYPE_PROPERTIES = "JTX_JOB_TYPE_PROPERTIES";
    public static string JTX_TABLE_JTX_DATABASES = "JTX_DATABASES";
    public static string JTX_TABLE_JTX_LOGIN_INFO = "JTX_LOGIN_INFO";
    /// <summary>
    /// These spatial notification, history, deleted-object, replication and store names drop the
    /// JTX_TABLE_ prefix from their field names. They are still tables, and each one is included in
    /// JTX_SYSTEM_TABLES.
    /// </summary>
    public static string JTX_SPAT_NOTIF_RULES = "JTX_SPAT_NOTIF_RULES";
    public static string JTX_SPAT_NOTIF_RULE_CONDITION = "JTX_SPAT_NOTIF_RULE_CONDITION";
    public static string JTX_SPAT_NOTIF_LAYERS = "JTX_SPAT_NOTIF_LAYERS";
    public static string JTX_SPAT_NOTIF_MATCHES = "JTX_SPAT_NOTIF_MATCHES";
    public static string JTX_HISTORY_SESSIONS = "JTX_HISTORY_SESSIONS";
    public static string JTX_HISTORY_DATASETS = "JTX_HISTORY_DATASETS";
    public static string JTX_DELETED_OBJECTS_TABLE = "JTX_DELETED_OBJECTS";
    public static string JTX_REPLICATION_INFO_TABLE = "JTX_REPLICATION_INFO";
    public static string JTX_MAP_STORE_TABLE = "JTX_MAP_STORE";
    public static string JTX_WORKFLOW_STORE_TABLE = "JTX_WORKFLOW_STORE";
    public static string JTX_OBJECT_PERMISSIONS_TABLE = "JTX_OBJECT_PERMISSIONS";
    /// <summary>
    /// Every name from JTX_TABLE_JTX_USERS_TABLE down to this one also appears in
    /// JTX_SYSTEM_TABLES. That array copies the values when the class initialises, so a new table
    /// field added here is left out of it unless it is added to the array as well.
    /// </summary>
    public static string JTX_REV_SESSION_XREF = "JTX_REV_SESSION_XREF";

    // This array contains all of the WMX Tables
    public static string[] JTX_SYSTEM_TABLES = new string[] { JTX_TABLE_JTX_USERS_TABLE, JTX_TABLE_JTX_USER_GROUPS_TABLE, JTX_TABLE_JTX_USER_GROUP_XREF_TABLE,
                                                              JTX_TABLE_JTX_PRIVILEGES_TABLE, JTX_TABLE_JTX_PRIV_XREF_TABLE, JTX_TABLE_JTX_ACTIVITY_TYPES_TABLE,
                                                              JTX_TABLE_JTX_JOB_ATTACHMENTS_TABLE, JTX_TABLE_JTX_HOLD_TYPES_TABLE, JTX_TABLE_JTX_STATUSES_TABLE,
                                                              JTX_TABLE_JTX_JOB_TYPES_TABLE, JTX_TABLE_JTX_JOBS_TABLE,JTX_TABLE_JTX_JOBS_AOI_TABLE,
                                                              JTX_TABLE_JTX_JOBS_POI_TABLE,JTX_TABLE_JTX_PRIORITIES_TABLE,
                                                              JTX_TABLE_JTX_JOB_DATA_TABLE, JTX_TABLE_JTX_JOB_HOLDS_TABLE, JTX_TABLE_JTX_HISTORY_TABLE,
                                                              JTX_TABLE_JTX_STEP_TYPES_TABLE, JTX_TABLE_JTX_JOB_STEP_TABLE, JTX_TABLE_JTX_JOB_TYPE_STEP_TABLE,
                                                              JTX_TABLE_JTX_STEP_STATUS_TABLE, JTX_TABLE_JTX_JOB_STEP_XREF_TABLE, JTX_TABLE_JTX_JOB_TYPE_STEP_XREF_TABLE,
                                                              JTX_TABLE_JTX_JOB_QUERIES_TABLE, JTX_TABLE_JTX_QUERY_OWNERS_TABLE, JTX_TABLE_JTX_QUERY_CONTAINERS_TABLE,
                                                              JTX_TABLE_JTX_AUX_PROPS_TABLE, JTX_TABLE_JTX_JOB_DEPENDENCY_TABLE,JTX_TABLE_JTX_STATUS_HIST,
                                                              JTX_TABLE_JTX_PROPERTIES_TABLE, JTX_TABLE_JTX_NOTIFICATIONS, JTX_TABLE_JTX_NOTIFICATION_SUBSCRIBERS, 
                                                              JTX_TABLE_JTX_TOKEN_PARSERS_TABLE, JTX_TABLE_JTX_JOB_TYPE_REL_CLASSES_TABLE, JTX_TABLE_JTX_PROP_RELATIONSHIPS_TABLE, 
                                                              JTX_TABLE_JTX_JOB_TYPE_BLOB_TABLE, JTX_TABLE_JTX_JOB_BLOB_TABLE, JTX_TABLE_JTX_JOBS_DB_TABLE, 
                                                              JTX_TABLE_JTX_REPORTS_TABLE, JTX_TABLE_JTX_REPORT_QUERIES_TABLE, JTX_TABLE_JTX_JOB_FILTERS_TABLE,
                                                              JTX_TABLE_JTX_JOB_FILTER_XREF_TABLE,JTX_TABLE_JTX_USER_GROUP_JOB_FILTERS_TABLE, JTX_TABLE_JTX_DATABASE_SCHEMA, 
                                                              JTX_TABLE_JTX_TABLE_TASK_ASSISTANT_WORKFLOWS, JTX_TABLE_JTX_LOGIN_INFO,
                                                              JTX_TABLE_JTX_DATABASES, JTX_TABLE_JTX_JOB_TYPE_PROPERTIES, JTX_SPAT_NOTIF_RULES, JTX_SPAT_NOTIF_RULE_CONDITION, JTX_SPAT_NOTIF_LAYERS,
                                                              JTX_SPAT_NOTIF_MATCHES, JTX_HISTORY_SESSIONS, JTX_HISTORY_DATASETS, JTX_DELETED_OBJECTS_TABLE, JTX_REPLICATION_INFO_TABLE, JTX_MAP_STORE_TABLE,
                                                              JTX_OBJECT_PERMISSIONS_TABLE, JTX_WORKFLOW_STORE_TABLE, JTX_REV_SESSION_XREF};

    // JTX Constants
    public static string FEATCLASS_AOI = "JTX_JOBS_AOI";
    /// <summary>
    /// FEATCLASS_POI holds the same text as JTX_TABLE_JTX_JOBS_POI_TABLE, and FEATCLASS_AOI matches
    /// the AOI table name. They are separate fields, so reassigning one does not change the other.
    /// </summary>
    public static string FEATCLASS_POI = "JTX_JOBS_POI";
    /// <summary>
    /// JTX_JOBS_TABLE, JTX_TABLE_JOB_BLOB and JTX_TABLE_JOB_TYPE_BLOB repeat values already held in
    /// the JTX_TABLE_JTX_* fields above under different names.
    /// </summary>
    public static string JTX_JOBS_TABLE = "JTX_JOBS";
    public static string JTX_TABLE_JOB_BLOB = "JTX_JOB_BLOB";
    public static string JTX_TABLE_JOB_TYPE_BLOB = "JTX_JOB_TYPE_BLOB";
    public static string JTX_TABLE_TRANSACTIONS = "JTX_TRANSACTIONS";  // used to stop ArcMap from showing JTX_DB.JTX_TRANSACTIONS in the Catalog
    public static string JTX_TABLE_PROP_RELATIONSHIPS = "JTX_PROP_RELATIONSHIPS";  // used to stop ArcMap from showing JTX_DB.JTX_PROP_RELATIONSHIPS in the Catalog
    public static string JTX_TABLE_JOB_TYPES = "JTX_JOB_TYPES";  // used to stop ArcMap from showing JTX_DB."JTX_JOB_TYPES" in the Catalog (temp. until tables are moved out of the user schema)
    /// <summary>
    /// The FIELD_* values are column names. Several tables reuse the same column text, for example
    /// JOB_ID, JOB_TYPE_ID and CATEGORY, so the field's name says which table it is meant for.
    /// </summary>
    public static string FIELD_JOBID = "JOB_ID";
    public static string FIELD_JOBNAME = "JOB_NAME";
    /// <summary>
    /// The jobs description column is named DESCRIPTION. The activity types table uses the same
    /// text for its own description column.
    /// </summary>
    public static string FIELD_JOBDESC = "DESCRIPTION";
    public static string FIELD_STAGE = "STAGE";
    public static string FIELD_JOBTYPEID = "JOB_TYPE_ID";
    public static string FIELD_CATEGORY = "CATEGORY";
    /// <summary>
    /// OBJECT_GUID and OBJECT_MODIFIED have no table in their field names, unlike most column
    /// constants here.
    /// </summary>
    public static string FIELD_GENERAL_GUID = "OBJECT_GUID";
    public static string FIELD_GENERAL_MODIFIED = "OBJECT_MODIFIED";
    /// <summary>
    /// The status, property relationship and activity type tables all name a column NAME, so these
    /// three fields hold identical text.
    /// </summary>
    public static string FIELD_JTX_STATUS_NAME = "NAME";
    public static string FIELD_JTX_STATUS_CAPTION = "CAPTION";
    public static string FIELD_JTX_PROP_RELATIONSHIPS_NAME = "NAME";
    public static string FIELD_JTX_PROP_RELATIONSHIPS_TABLE_NAME = "TABLE_NAME";
    public static string FIELD_JTX_ACTIVITY_TYPES_ID = "ACT_ID";
    public static string FIELD_JTX_ACTIVITY_TYPES_NAME = "NAME";
    public static string FIELD_JTX_ACTIVITY_TYPES_DESCRIPTION = "DESCRIPTION";
    public static string FIELD_JTX_ACTIVITY_TYPES_MESSAGE = "MESSAGE";
    /// <summary>
    /// The privileges table uses PRIV_NAME and PRIV_DESCRIPTION rather than the plain NAME and
    /// DESCRIPTION used by the activity types table.
    /// </summary>
    public static string FIELD_JTX_PRIVILEGES_PRIV_ID = "PRIV_ID";
    public static string FIELD_JTX_PRIVILEGES_PRIV_NAME = "PRIV_NAME";
    public static string FIELD_JTX_PRIVILEGES_PRIV_DESC = "PRIV_DESCRIPTION";
    /// <summary>
    /// The privilege cross-reference table has both integer-style ID columns and UID columns for
    /// the privilege and the group. The four fields name all of them.
    /// </summary>
    public static string FIELD_JTX_PRIV_XREF_PRIV_ID = "PRIV_ID";
    public static string FIELD_JTX_PRIV_XREF_GROUP_ID = "GROUP_ID";
    public static string FIELD_JTX_PRIV_XREF_PRIV_UID = "PRIV_UID";
    public static string FIELD_JTX_PRIV_XREF_GROUP_UID = "GROUP_UID";
    public static string FIELD_JTX_USER_GROUPS_GROUP_ID = "GROUP_ID";
    /// <summary>
    /// Step types carry a PLATFORM column. Only its column name is defined here.
    /// </summary>
    public static string FIELD_JTX_STEP_TYPE_PLATFORM = "PLATFORM";
    /// <summary>
    /// Job types carry a default data workspace ID and a flag saying whether it may be changed.
    /// Both are column names only.
    /// </summary>
    public static string FIELD_JTX_JOB_TYPES_DEFAULT_DATA_WS_ID = "DEFAULT_DATA_WS_ID";
    public static string FIELD_JTX_JOB_TYPES_CAN_CHANGE_DATA_WS = "CAN_CHANGE_DATA_WS";
    /// <summary>
    /// Job types have a STATE column. The three state texts further down are read from resources
    /// rather than written as literals.
    /// </summary>
    public static string FIELD_JTX_JOB_TYPES_STATE = "STATE";
    public static string FIELD_JTX_JOB_TYPES_CATEGORY = "CATEGORY";
    public static string FIELD_JTX_JOB_TYPES_ID = "JOB_TYPE_ID";
    public static string FIELD_JTX_PROPERTIES_PROP_NAME = "PROP_NAME";
    public static string FIELD_JTX_PROPERTIES_VALUE = "VALUE";
    /// <summary>
    /// The schema table records a database UID, a major and minor version number and a database
    /// name. Each of these fields is just the column name.
    /// </summary>
    public static string FIELD_JTX_DATABASE_SCHEMA_DB_UID = "DATABASE_UID";
    public static string FIELD_JTX_DATABASE_SCHEMA_MAJOR_VERSION = "MAJOR_VERSION";
    public static string FIELD_JTX_DATABASE_SCHEMA_MINOR_VERSION = "MINOR_VERSION";
    public static string FIELD_JTX_DATABASE_SCHEMA_NAME = "DATABASE_NAME";
    /// <summary>
    /// EDIT_MODE is a column used with the job queries tables.
    /// </summary>
    public static string FIELD_JTX_QUERY_EDIT_MODE = "EDIT_MODE";
    /// <summary>
    /// The dependency table names the depended-on job in DEP_JOB_ID.
    /// </summary>
    public static string FIELD_JTX_DEP_JOB_ID = "DEP_JOB_ID";
    /// <summary>
    /// The job blob and job type blob tables store their payloads in the JOB_BLOB and JOBTYPE_BLOB
    /// columns.
    /// </summary>
    public static string FIELD_JOB_BLOB = "JOB_BLOB";
    public static string FIELD_JOBTYPE_BLOB = "JOBTYPE_BLOB";
    /// <summary>
    /// WORKFLOW_CATEGORY is a separate column from the plain CATEGORY column above.
    /// </summary>
    public static string FIELD_WORKFLOW_CATEGORY = "WORKFLOW_CATEGORY";


    // property keys
    public static string JTX_PROPERTY_AOI_OVERLAP = "AOIOVERLAP";
    /// <summary>
    /// Property keys use mixed styles: some run words together, as in AOIOVERLAP, and some use
    /// underscores, as in SMTP_SERVER. Any lookup must use each key's exact text.
    /// </summary>
    public static string JTX_PROPERTY_SMTP_SERVER = "SMTP_SERVER";
    public static string JTX_PROPERTY_DEFAULT_SENDER_EMAIL = "DEFAULT_SENDER_EMAIL";
    public static string JTX_PROPERTY_DEFAULT_SENDER_NAME = "DEFAULT_SENDER_NAME";
    public static string JTX_PROPERTY_AUTO_STATUS_ASSIGN = "AUTOSTATUSASSIGN";
    public static string JTX_PROPERTY_USE_STEP_STATUS = "USE_STEP_STATUS";
    public static string JTX_PROPERTY_PROMPT_SDE_PASSWORD = "PROMPTSDEPWD";
    public static string JTX_PROPERTY_AUTO_ASSIGN_JOB = "AUTOASSIGNJOB";
    public static string JTX_PROPERTY_SHOW_AOI_TAB = "SHOWAOITAB";
    /// <summary>
    /// The word SNAPSHOT in this key's value is written directly after TRANSACTION with no
    /// underscore.
    /// </summary>
    public static string JTX_PROPERTY_TRANSACTION_SNAPSHOT = "TRANSACTIONSNAPSHOT";
    public static string JTX_PROPERTY_AUTO_COMMIT_WORKFLOW = "AUTOCOMMITWORKFLOW";
    public static string JTX_PROPERTY_ABORT_POST_UNREG_LAYERS = "ABORTPOSTFORUNREGLAYERS";
    /// <summary>
    /// This key names the setting for a starting job ID value. The value itself is not held here.
    /// </summary>
    public static string JTX_PROPERTY_JOB_ID_START = "JOB_ID_START_VALUE";
    public static string JTX_PROPERTY_HTML_SUPPORT = "HTML_SUPPORT";
    /// <summary>
    /// The value SHOW_STEP_IDS is shorter than the field name, so searching stored data for the
    /// field name will not find it.
    /// </summary>
    public static string JTX_PROPERTY_SHOW_WORKFLOW_STEP_IDS = "SHOW_STEP_IDS";
    /// <summary>
    /// The SHOW*TAB keys from here to SHOWSTEPDESCTAB are also used in TabPropertyKeys. There they
    /// are matched by index to the panel names in TabNames.
    /// </summary>
    public static string JTX_PROPERTY_SHOW_EXTPROP_TAB = "SHOWEXTPROPTAB";
    public static string JTX_PROPERTY_SHOW_LINKPROP_TAB = "SHOWLINKPROPTAB";
    public static string JTX_PROPERTY_SHOW_ATTACH_TAB = "SHOWATTACHTAB";
    public static string JTX_PROPERTY_SHOW_HOLDS_TAB = "SHOWHOLDSTAB";
    public static string JTX_PROPERTY_SHOW_DEPENDS_TAB = "SHOWDEPENDSTAB";
    public static string JTX_PROPERTY_SHOW_NOTES_TAB = "SHOWNOTESTAB";
    public static string JTX_PROPERTY_SHOW_HISTORY_TAB = "SHOWHISTORYTAB";
    public static string JTX_PROPERTY_SHOW_MAPVIEW_TAB = "SHOWMAPVIEWTAB";
    public static string JTX_PROPERTY_SHOW_STEPDESC_TAB = "SHOWSTEPDESCTAB";
    /// <summary>
    /// EXTPROPTAB and LINKPROPTAB name tab titles. They are not show flags and are not part of
    /// TabPropertyKeys.
    /// </summary>
    public static string JTX_PROPERTY_EXTPROP_TABNAME = "EXTPROPTAB";
    public static string JTX_PROPERTY_LINKPROP_TABNAME = "LINKPROPTAB";
    public static string JTX_PROPERTY_CONFIRM_PROCEDURAL_CHECK = "CONFIRMPROCEDURALCHECK";
    public static string JTX_PROPERTY_AUTO_CLOSE_JOB = "AUTOCLOSEJOB";
    public static string JTX_PROPERTY_AOI_SELECTION_COLOR = "AOISELECTIONCOLOR";
    public static string JTX_PROPERTY_ZOOM_TO_AOI = "ZOOMTOAOI";
    public static string JTX_PROPERTY_REQUIRE_PROCEDURAL_CHECK_START = "REQUIREPROCEDURALCHECKSTART";
    public static string JTX_PROPERTY_USE_USER_DOMAIN = "USEUSERDOMAIN";
    public static string JTX_PROPERTY_MAPVIEW_MAP_GUID = "MAPVIEW_MAP_GUID";
    /// <summary>
    /// USER_STORE is a key. PORTAL and TRADITIONAL are declared right after it with the same
    /// JTX_PROPERTY_USER_STORE prefix.
    /// </summary>
    public static string JTX_PROPERTY_USER_STORE = "USER_STORE";
    public static string JTX_PROPERTY_USER_STORE_PORTAL = "PORTAL";
    public static string JTX_PROPERTY_USER_STORE_TRADITIONAL = "TRADITIONAL";
    /// <summary>
    /// The four selected-step appearance keys all share the WF_SEL_STEP prefix. Integer defaults
    /// with matching names are declared under misc.
    /// </summary>
    public static string JTX_PROPERTY_SELECTED_STEP_OUTLINE_COLOR = "WF_SEL_STEP_OUTLINE_COLOR";
    public static string JTX_PROPERTY_SELECTED_STEP_OUTLINE_WIDTH = "WF_SEL_STEP_OUTLINE_WIDTH";
    public static string JTX_PROPERTY_SELECTED_STEP_FILL_COLOR = "WF_SEL_STEP_FILL_COLOR";
    public static string JTX_PROPERTY_SELECTED_STEP_TEXT_COLOR = "WF_SEL_STEP_TEXT_COLOR";
    public static string JTX_PROPERTY_DATA_WORKSPACE_SELECTOR = "DATA_WORKSPACE_SELECTOR";
    /// <summary>
    /// The value is shortened to SEND_SN_CUSTOM_POST, which does not match the longer field name.
    /// </summary>
    public static string JTX_PROPERTY_SEND_SPAT_NOTIF_CUSTOM_POST = "SEND_SN_CUSTOM_POST";
    public static string JTX_PROPERTY_SHOW_STEP_PERCENT = "SHOW_STEP_PERCENT_COMPLETE";
    /// <summary>
    /// RESTRICT_AOI_OPTION and RESTRICT_AOI_OPERATOR sit beside the two RESTRICT_AOI_BUFFER const
    /// keys declared at the top of the class.
    /// </summary>
    public static string JTX_PROPERTY_RESTRICT_AOI_OPTION = "RESTRICT_AOI_OPTION";
    public static string JTX_PROPERTY_RESTRICT_AOI_OPERATOR = "RESTRICT_AOI_OPERATOR";
    /// <summary>
    /// These SMTP keys hold only the names of the settings. The user name, password, port and
    /// protocol values are stored wherever the properties are kept.
    /// </summary>
    public static string JTX_PROPERTY_SMTP_USERNAME = "SMTP_USERNAME";
    public static string JTX_PROPERTY_SMTP_PASSWORD = "SMTP_PASSWORD";
    public static string JTX_PROPERTY_SMTP_PORT = "SMTP_PORT";
    public static string JTX_PROPERTY_SMTP_PROTOCOL = "SMTP_PROTOCOL";
    /// <summary>
    /// SHOW_PENDING_DAYS and PENDING_DAYS_USE_HOLDS are two separate keys.
    /// </summary>
    public static string JTX_PROPERTY_SHOW_PENDING_DAYS = "SHOW_PENDING_DAYS";
    public static string JTX_PROPERTY_PENDING_DAYS_USE_HOLDS = "PENDING_DAYS_USE_HOLDS";

    /// <summary>
    /// The user property names are in mixed case, unlike the upper-case system property keys above.
    /// Match them with the same casing.
    /// </summary>
    public static string USER_PROPERTY_AUTO_FIT_WORKFLOW = "AutoFitWorkflow";
    public static string USER_PROPERTY_AUTO_SELECT_STEP = "AutoSelectStep";

    // connection path suffixes of earlier releases
    internal static string[] OLD_CONN_PATH_SUFFIX_LIST = new string[] {
        @"ESRI\WMX\10.7\Database",
        @"ESRI\WMX\10.6\Database",
        @"ESRI\WMX\10.5\Database",
        @"ESRI\WMX\10.4\Database",
        @"ESRI\WMX\10.3\Database",
        @"ESRI\WMX\10.2\Database",
        @"ESRI\WMX\10.1\Database",
        @"ESRI\WMX\Database"
     }; 

    // registry locations
    public static string CURRENT_USER_JTX_KEY = @"Software\ESRI\WMX\10.8";
    /// <summary>
    /// The current-user key starts with Software and this one with SOFTWARE. Windows registry key
    /// names ignore case, so both forms reach the same key.
    /// </summary>
    public static string LOCALMACHINE_JTX_KEY = @"SOFTWARE\ESRI\WMX\10.8";
    /// <summary>
    /// This is a relative folder path with no leading separator. Unlike ARCCATALOG_TEMP_PATH, it
    /// starts directly with ESRI.
    /// </summary>
    public static string APPDATA_FOLDER = @"ESRI\WMX\10.8";

    /// <summary>
    /// The names from here to LOGLEVEL_KEY are value names read under the WMX registry keys above.
    /// They are not key paths.
    /// </summary>
    public static string INSTALLDIR_KEY = "InstallDir";
    public static string CONNPATH_KEY = "ConnPath";
    public static string JOBSPATH_KEY = "JobsPath";
    public static string PACKAGESPATH_KEY = "PackagesPath";
    public static string LOGLEVEL_KEY = "LogLevel";
    /// <summary>
    /// This is the name of an environment variable, not a registry value.
    /// </summary>
    public static string EnvESRISoftwareClass = "ESRI_SOFTWARE_CLASS";
    /// <summary>
    /// ARCGIS_INSTALLDIR_KEY has the same text as INSTALLDIR_KEY. Which one applies depends on
    /// which registry key is opened.
    /// </summary>
    public static string SOFTWARE_ARCGIS_KEY = @"SOFTWARE\ESRI\Desktop10.8";
    
    /// <summary>
    /// These are the ArcMap settings key and the LayerVisibility value name under it.
    /// </summary>
    public static string ARCMAP_USER_SETTINGS = @"Software\ESRI\Desktop10.8\ArcMap\Settings";
    public static string ARCGIS_INSTALLDIR_KEY = "InstallDir";
    public static string ARCMAP_LAYERVIS_KEY = "LayerVisibility";
    /// <summary>
    /// This older settings path has no release number in it, unlike ARCMAP_USER_SETTINGS.
    /// </summary>
    public static string ARCMAP_USER_SETTINGS_OLD = @"Software\ESRI\ArcMap\Settings";
    /// <summary>
    /// The replication timeout, Infragistics customise flag and connection settings entries are
    /// value names, like InstallDir above.
    /// </summary>
    public static string REPLICATION_TIMEOUT_KEY = "ReplicationTimeout";
    public static string SHOW_INFRACUSTOMIZE_KEY = "InfragisticsCustomize";
    public static string WMX_CONN_FACTORY_KEY = "ConnectionSettings";

    // ArcMap/ArcCatalog Toolbox path
    public static string ARCGIS_TOOLBOXES_FOLDER = @"ArcToolbox\Toolboxes";
    /// <summary>
    /// JTX_TOOLBOX is the toolbox name. The next three are tool names inside it and are used as
    /// written.
    /// </summary>
    public static string JTX_TOOLBOX = "Workflow Manager Tools";
    public static string JTX_CREATEJOBDATAREAPLICA = "CreateJobDataReplica";
    public static string JTX_SYNCHRONIZEJOBDATA = "SynchronizeJobData";
    public static string JTX_CLEARREPLICATIONINFO = "ClearJobReplicationInfo";

    /// <summary>
    /// WMX_TOOLBOXES_FOLDER holds the same relative path as ARCGIS_TOOLBOXES_FOLDER.
    /// </summary>
    public static string WMX_TOOLBOXES_FOLDER = @"ArcToolbox\Toolboxes";

    // privileges
    public static string PRIV_ADMINISTRATOR_ACCESS = "AdministratorAccess";
    /// <summary>
    /// The privilege names are compared as exact strings against the privilege names stored in the
    /// privilege table.
    /// </summary>
    public static string PRIV_CAN_CHANGE_JOB_OWNER = "CanChangeJobOwner";
    public static string PRIV_MANAGE_QUERY = "ManageQuery";
    public static string PRIV_MANAGE_VERSION = "ManageVersion";
    public static string PRIV_MANAGE_AOI = "ManageAOI";
    public static string PRIV_CREATE_VERSION = "CreateVersion";
    public static string PRIV_MANAGE_HOLDS = "ManageHolds";
    public static string PRIV_MANAGE_DEPENDENCIES = "ManageDependencies";
    public static string PRIV_INDIVIDUAL_JOB_ASSIGN = "IndividualJobAssign";
    public static string PRIV_GROUP_JOB_ASSIGN = "GroupJobAssign";
    public static string PRIV_ASSIGN_ANY_JOB = "AssignAnyJob";
    public static string PRIV_MANAGE_WORKFLOW = "ManageWorkflow";
    public static string PRIV_CAN_SET_STEP = "CanSetStep";
    public static string PRIV_ASSIGN_ANY_STEP = "AssignAnyStep";
    public static string PRIV_GROUP_STEP_ASSIGN = "GroupStepAssign";
    public static string PRIV_INDIVIDUAL_STEP_ASSIGN = "IndividualStepAssign";
    public static string PRIV_ASSIGN_ANY_PATH = "AssignAnyPath";
    public static string PRIV_UPDATE_PROPS = "UpdateProperties";
    /// <summary>
    /// PRIV_MANAGE_ATTACHMENTS and PRIV_CAN_MANAGE_ATTACHMENTS further down both hold
    /// ManageAttachments, so either field tests the same privilege.
    /// </summary>
    public static string PRIV_MANAGE_ATTACHMENTS = "ManageAttachments";
    public static string PRIV_MANAGE_LINKED_PROPS = "ManageLinkedProperties";
    public static string PRIV_MANAGE_EXT_PROPS = "ManageExtendedProperties";
    public static string PRIV_MANAGE_DATA_WORKSPACE = "ManageDataWorkspace";
    public static string PRIV_CAN_MANAGE_ATTACHMENTS = "ManageAttachments";
    /// <summary>
    /// These three privileges let a user update properties, add comments and add attachments on
    /// jobs that are on hold.
    /// </summary>
    public static string PRIV_CAN_UPDATE_PROPS_FOR_HELD_JOBS = "CanUpdatePropsForHeldJobs";
    public static string PRIV_CAN_ADD_COMMENTS_FOR_HELD_JOBS = "CanAddCommentsForHeldJobs";
    public static string PRIV_CAN_ADD_ATTACHES_FOR_HELD_JOBS = "CanAddAttachesForHeldJobs";
    /// <summary>
    /// CreateJob and CloseJob also appear as activity type names. The texts match, but they live in
    /// separate lists.
    /// </summary>
    public static string PRIV_CREATE_JOB = "CreateJob";
    public static string PRIV_CLOSE_JOB = "CloseJob";
    public static string PRIV_DELETE_JOBS = "DeleteJobs";
    public static string PRIV_CAN_SET_DB_LOGIN = "CanSetDatabaseLogin";
    public static string PRIV_CAN_EXPORT_TRANSACTIONS = "CanExportTransactions";
    public static string PRIV_DELETE_VERSION = "DeleteVersion";
    public static string PRIV_DELETE_MXD = "DeleteMXD";
    public static string PRIV_AOI_OVERLAP_OVERRIDE = "AOIOverlapOverride";
    public static string PRIV_MANAGE_REPLICATION = "ManageReplication";
    public static string PRIV_CAN_UPDATE_USER_PROFILE = "CanUpdateUserProfile";
    public static string PRIV_CAN_SUBSCRIBE_NOTIFICATIONS = "CanSubscribeToNotifications";
    /// <summary>
    /// CanRecreateWorkflow, ExportJobs and CanReopenClosedJobs are the last privilege names in this
    /// block.
    /// </summary>
    public static string PRIV_CAN_RECREATE_WORKFLOW = "CanRecreateWorkflow";
    public static string PRIV_EXPORT_JOBS = "ExportJobs";
    public static string PRIV_REOPEN_CLOSED_JOBS = "CanReopenClosedJobs";

    // activity types
    public static string ACTTYPE_CREATE_VERSION = "CreateVersion";
    /// <summary>
    /// Activity type names are strings such as AddAttachment. Several of them share their text with
    /// a privilege name, for example CreateVersion and UpdateProperties.
    /// </summary>
    public static string ACTTYPE_ADD_ATTACHMENT = "AddAttachment";
    public static string ACTTYPE_DEL_ATTACHMENT = "DeleteAttachment";
    public static string ACTTYPE_COMMENT = "Comment";
    public static string ACTTYPE_UPDATE_AOI = "UpdateAOI";
    public static string ACTTYPE_ADD_HOLD = "AddHold";
    public static string ACTTYPE_RELEASE_HOLD = "ReleaseHold";
    public static string ACTTYPE_ADD_DEPENDENCY = "AddDependency";
    public static string ACTTYPE_DEL_DEPENDENCY = "DeleteDependency";
    public static string ACTTYPE_CREATE_JOB = "CreateJob";
    public static string ACTTYPE_CLONE_JOB = "CloneJob";
    public static string ACTTYPE_CLOSE_JOB = "CloseJob";
    public static string ACTTYPE_ASSIGN_JOB = "AssignJob";
    public static string ACTTYPE_ASSIGN_STEP = "AssignStep";
    public static string ACTTYPE_COMMIT_WORKFLOW = "CommitWorkflow";
    /// <summary>
    /// StepCompleted, StepSet and StepStarted have the same text here as in the notification types
    /// below.
    /// </summary>
    public static string ACTTYPE_STEP_COMPLETED = "StepCompleted";
    public static string ACTTYPE_UPDATE_WORKFLOW = "UpdateWorkflow";
    public static string ACTTYPE_STEP_SET = "StepSet";
    public static string ACTTYPE_START_STEP_EXEC = "StartStepExec";
    public static string ACTTYPE_STOP_STEP_EXEC = "StopStepExec";
    public static string ACTTYPE_UPDATE_PROPS = "UpdateProperties";
    /// <summary>
    /// This value is UpdateExProperties. The matching notification text is ExtendedPropsUpdated, so
    /// one cannot be derived from the other.
    /// </summary>
    public static string ACTTYPE_UPDATE_EXT_PROPS = "UpdateExProperties";
    public static string ACTTYPE_ADD_LINK_PROP = "AddLinkProperty";
    public static string ACTTYPE_DELETE_LINK_PROP = "DeleteLinkProperty";
    public static string ACTTYPE_UPDATE_LINK_PROP = "UpdateLinkProperty";
    public static string ACTTYPE_STEP_STARTED = "StepStarted";
    /// <summary>
    /// The activity text is ReopenClosedJob, while the privilege text is CanReopenClosedJobs.
    /// </summary>
    public static string ACTTYPE_CLOSEDJOB_REOPEN = "ReopenClosedJob";
    public static string ACTTYPE_UPDATE_VERSION = "UpdateVersion";  

    // override types
    public static string OVERRIDE_ASSIGNED_MODE = "[ASSIGNED_MODE]";
    /// <summary>
    /// These two lower-case words are paired with the bracketed [ASSIGNED_MODE] value above, whose
    /// square brackets are part of the string.
    /// </summary>
    public static string OVERRIDE_ASSIGNED_MODE_AUTO = "automatically";
    public static string OVERRIDE_ASSIGNED_MODE_MANU = "manually";

    // notification types
    public static string NOTIF_AOI_UPDATED = "AOIUpdated";
    /// <summary>
    /// Notification types are written as a subject followed by a past-tense verb, such as
    /// HoldAdded, and differ from the activity texts for the same event.
    /// </summary>
    public static string NOTIF_VERSION_CREATED = "VersionCreated";
    public static string NOTIF_HOLD_ADDED = "HoldAdded";
    public static string NOTIF_HOLD_RELEASED = "HoldReleased";
    public static string NOTIF_JOB_CREATED = "JobCreated";
    public static string NOTIF_JOB_CLONED = "JobCloned";
    public static string NOTIF_JOB_CLOSED = "JobClosed";
    public static string NOTIF_JOB_ASSIGNED = "JobAssigned";
    public static string NOTIF_STEP_ASSIGNED = "StepAssigned";
    public static string NOTIF_WORKFLOW_UPDATED = "WorkflowUpdated";
    public static string NOTIF_WORKFLOW_COMMITTED = "WorkflowCommitted";
    public static string NOTIF_STEP_COMPLETED = "StepCompleted";
    public static string NOTIF_STEP_STARTED = "StepStarted";
    /// <summary>
    /// StepExecutionFinished has no activity type counterpart in the list above.
    /// </summary>
    public static string NOTIF_STEP_EXECUTION_FINISHED = "StepExecutionFinished";
    public static string NOTIF_STEP_SET = "StepSet";
    public static string NOTIF_PROPS_UPDATED = "PropertiesUpdated";
    public static string NOTIF_EX_PROPS_UPDATED = "ExtendedPropsUpdated";
    public static string NOTIF_LINK_PROP_ADDED = "LinkPropertyAdded";
    public static string NOTIF_LINK_PROP_DELETED = "LinkPropertyDeleted";
    public static string NOTIF_LINK_PROP_UPDATED = "LinkPropertyUpdated";
    /// <summary>
    /// The field is NOTIF_DEP_ADD, but the stored text is DependencyAdded.
    /// </summary>
    public static string NOTIF_DEP_ADD = "DependencyAdded";
    public static string NOTIF_DEP_DELETED = "DependencyDeleted";
    public static string NOTIF_ATTACHMENT_ADDED = "AttachmentAdded";
    public static string NOTIF_ATTACHMENT_DELETED = "AttachmentDeleted";
    /// <summary>
    /// NotesUpdated has no matching activity type. Comments are logged under the Comment activity
    /// instead.
    /// </summary>
    public static string NOTIF_NOTES_UPDATED = "NotesUpdated";
    public static string NOTIF_CLOSEDJOB_REOPENED = "ClosedJobReopened";
    public static string NOTIF_VERSION_UPDATED = "VersionUpdated";

    // UI Object Types
    public static string JTX_OBJTYPE_REPORT = "Report";
    /// <summary>
    /// These are object type names for reports, the job panel and the results panel.
    /// </summary>
    public static string JTX_OBJTYPE_JOBPANEL = "JobPanel";
    public static string JTX_OBJTYPE_RESULTSPANEL = "ResultsPanel";

    // misc.
    public static string HOLD_STATUS_ACTIVE_YES = "Yes";
    /// <summary>
    /// Hold activity is kept as the text Yes or No rather than as a boolean, so comparisons must
    /// use these exact strings.
    /// </summary>
    public static string HOLD_STATUS_ACTIVE_NO = "No";

    /// <summary>
    /// This value is the zero point of OLE Automation dates, the same as DateTime.FromOADate(0).
    /// DateTime is a value type, so each reader gets its own copy.
    /// </summary>
    public static DateTime NullDate = new DateTime(1899, 12, 30);
    /// <summary>
    /// The array holds five stage names in a fixed order: index 0 is Created and index 4 is Closed.
    /// </summary>
    public static string[] STAGES = new string[] { "Created", "ReadyToWork", "Working", "DoneWorking", "Closed" };
    /// <summary>
    /// The colours are integers that fit in 24 bits, and the existing comments name them.
    /// </summary>
    public static int Workflow_DefaultSelectedStepFillColor = 0xFFFF9B; // pale yellow
    public static int Workflow_DefaultSelectedStepOutlineColor = 0x000000; // black
    /// <summary>
    /// The default outline width is 1. Its unit is not stated here.
    /// </summary>
    public static int Workflow_DefaultSelectedStepOutlineWidth = 1;
    public static int Workflow_DefaultSelectedStepTextColor = 0x000000; // black
    public static int AOI_DefaultSelectionFillColor = 0xFF;
    /// <summary>
    /// This string uses Oracle date tokens: MM is the month, DD the day, YYYY the year, HH24 the
    /// hour on a 24-hour clock, MI the minutes and SS the seconds.
    /// </summary>
    public static string OracleDateFormatString = "MM-DD-YYYY HH24:MI:SS";

    // query date/time formats
    public static string QUERY_SHORT_DATE_FORMAT = "MM-dd-yyyy";
    /// <summary>
    /// HH gives a 24-hour clock, so two in the afternoon with five minutes and nine seconds formats
    /// as 14:05:09.
    /// </summary>
    public static string QUERY_SHORT_TIME_FORMAT = "HH:mm:ss";

    // keywords and guids used in processing the command line command
    public static string STORE_MAPS_KEY = "StoreMaps";
    /// <summary>
    /// These names are the keywords used when parsing a command line. Each is matched as written.
    /// </summary>
    public static string SHARED_FOLDER_KEY = "SharedFolder";
    public static string STORE_TA_HISTORY_KEY = "StoreTAHistory";
    public static string REPOINT_KEY = "RepointMXD";
    public static string CHANGE_VERSION_KEY = "ChangeVersion";
    public static string CHANGE_USER_KEY = "ChangeUser";
    public static string ZOOM_TO_AOI_KEY = "ZoomToAOI";
    public static string CLIP_TO_AOI_KEY = "ClipToAOI";
    public static string AOI_FACTOR_KEY = "AOIFactor";
    /// <summary>
    /// ExecuteGUID is one of these keywords.
    /// </summary>
    public static string EXECUTE_GUID_KEY = "ExecuteGUID";
    public static string TA_WORKFLOWS_KEY = "TAWorkflows";
    public static string JOB_ID_KEY = "JobID";
    public static string FIRE_EVENTS_KEY = "FireEvents";
    public static string SHOW_AOI_KEY = "ShowAOI";
    public static string ENABLED_WMX_EXT_KEY = "EnabledWMXExt";

    /// <summary>
    /// There are 13 panel type names here. TabPropertyKeys below is aligned with them by index.
    /// </summary>
    public static string[] TabNames = new string[] { "ESRI.ArcGIS.JTXUI.subpanelResultsList", "ESRI.ArcGIS.JTXUI.subpanelResultsMap",
                                                         "ESRI.ArcGIS.JTXUI.subpanelProperties", "ESRI.ArcGIS.JTXUI.subpanelExProperties",
                                                         "ESRI.ArcGIS.JTXUI.subpanelLinkedProperties", "ESRI.ArcGIS.JTXUI.subpanelHistory",
                                                         "ESRI.ArcGIS.JTXUI.subpanelNotes", "ESRI.ArcGIS.JTXUI.subpanelAOI",
                                                         "ESRI.ArcGIS.JTXUI.subpanelAttachments", "ESRI.ArcGIS.JTXUI.subpanelHolds",
                                                         "ESRI.ArcGIS.JTXUI.subpanelDependencies", "ESRI.ArcGIS.JTXUI.subpanelStepDescription",
                                                         "ESRI.ArcGIS.JTXUI.subpanelWorkflow" };

    /// <summary>
    /// Each entry is the show-tab property key for the TabNames entry at the same index. For
    /// example, index 7 pairs subpanelAOI with SHOWAOITAB. A null entry means that panel has no
    /// show key: the results list, properties and workflow panels. Any code that reads an entry
    /// must allow for null.
    /// </summary>
    public static string[] TabPropertyKeys = new string[] { null, JTX_PROPERTY_SHOW_MAPVIEW_TAB, null, JTX_PROPERTY_SHOW_EXTPROP_TAB,
                                                                JTX_PROPERTY_SHOW_LINKPROP_TAB, JTX_PROPERTY_SHOW_HISTORY_TAB, JTX_PROPERTY_SHOW_NOTES_TAB,
                                                                JTX_PROPERTY_SHOW_AOI_TAB, JTX_PROPERTY_SHOW_ATTACH_TAB, JTX_PROPERTY_SHOW_HOLDS_TAB,
                                                                JTX_PROPERTY_SHOW_DEPENDS_TAB, JTX_PROPERTY_SHOW_STEPDESC_TAB, null };

    /// <summary>
    /// The extension includes the leading dot, the same form that Path.GetExtension returns.
    /// </summary>
    public static string WORKFLOW_MGR_PKG_EXT = ".wpk";
    /// <summary>
    /// The three job type state texts are read from the resource class once, during static
    /// initialisation, and are not refreshed afterwards. If a lookup throws, the runtime wraps it
    /// in a TypeInitializationException, and every later use of Constants fails.
    /// </summary>
    public static string JOBTYPE_STATE_ACTIVE = Resources.JobTypeStateActive;
    public static string JOBTYPE_STATE_DRAFT = Resources.JobTypeStateDraft;
    public static string JOBTYPE_STATE_RETIRED = Resources.JobTypeStateRetired;

    /// <summary>
    /// WMServer is the server object type name. The remaining entries in this block are names of
    /// service settings.
    /// </summary>
    public static string JTXSO_TYPE_NAME = "WMServer";
    /// <summary>
    /// ServiceName has the same text as PUBLISH_SERVICE_NAME below.
    /// </summary>
    public static string JTXSO_SERVICE_NAME = "ServiceName";
    public static string JTXSO_SERVICE_FOLDER = "FolderName";
    /// <summary>
    /// Some setting names are camelCase, such as recycleInterval, and others are PascalCase, such
    /// as MinInstances. Each must be used exactly as written.
    /// </summary>
    public static string JTXSO_SERVICE_RECYCLE_INT = "recycleInterval";
    public static string JTXSO_SERVICE_RECYCLE_START = "recycleStartTime";
    public static string JTXSO_SERVICE_CLUSTER = "Cluster";
    public static string JTXSO_AOI_SERVICE_NAME = "AOIServiceName";
    public static string JTXSO_SERVICE_CONNECTIONSTR = "connectionString";
    public static string JTXSO_SERVICE_MANUALTXN = "manualTransactions";
    public static string JTXSO_SERVICE_OUTDIR = "outputDir";
    public static string JTXSO_SERVICE_OUTLINK = "virtualOutputDir";
    public static string JTXSO_SERVICE_REPONAME = "repositoryName";
    public static string JTXSO_SERVICE_REPODESC = "description";
    /// <summary>
    /// MinInstances and MaxInstances are the names of the instance count settings. No counts are
    /// given here.
    /// </summary>
    public static string JTXSO_SERVICE_MININSTANCES = "MinInstances";
    public static string JTXSO_SERVICE_MAXINSTANCES = "MaxInstances";
    public static string JTXSO_SERVICE_INSTANCES_PER_CONTAINER = "InstancesPerContainer";
    public static string JTXSO_SERVICE_WAITTIMEOUT = "WaitTimeout";
    public static string JTXSO_SERVICE_IDLETIMEOUT = "IdleTimeout";
    public static string JTXSO_SERVICE_USAGETIMEOUT = "UsageTimeout";
    public static string JTXSO_SERVICE_CLEANUPTIMEOUT = "CleanupTimeout";
    public static string JTXSO_SERVICE_KEEPALIVE = "keepAliveInterval";
    public static string JTXSO_SERVICE_STARTUPTIMEOUT = "StartupTimeout";
    public static string JTXSO_SERVICE_ISOLATION = "Isolation";
    public static string JTXSO_SERVICE_STARTUPTYPE = "StartupType";
    /// <summary>
    /// configuredState is the setting name for whether the service starts after it is created.
    /// </summary>
    public static string JTXSO_SERVICE_STARTAFTERCREATE = "configuredState";
    public static string JTXSO_SERVICE_OVERWRITE = "OverwriteExisting";
    
    // Alter service publish
    public static string PUBLISH_SERVICE_DEF_TYPE = "ServiceDefinitionType";
    /// <summary>
    /// These are names for the service publish settings.
    /// </summary>
    public static string PUBLISH_SERVICE_NAME = "ServiceName";
    public static string PUBLISH_SERVICE_FOLDER = "ServiceFolder";
    public static string PUBLISH_SERVICE_CONN_NAME = "ServiceConnectionName";
    public static string PUBLISH_SERVICE_SD_LOCATION = "ServiceDefinitionLocation";


    /// <summary>
    /// String representing the user property name.
    /// </summary>
    public static string PROPERTY_USER = "USER";

    /// <summary>
    /// String representing the password property name.
    /// </summary>
    public static string PROPERTY_PASSWORD = "PASSWORD";

    /// <summary>
    /// String representing the server property name.
    /// </summary>
    public static string PROPERTY_SERVER = "SERVER";

    /// <summary>
    /// String representing the instance property name
    /// </summary>
    public static string PROPERTY_INSTANCE = "INSTANCE";

    /// <summary>
    /// String representing the database property name
    /// </summary>
    public static string PROPERTY_DATABASE = "DATABASE";

    /// <summary>
    /// String representing the version property name
    /// </summary>
    public static string PROPERTY_VERSION = "VERSION";

    /// <summary>
    /// String representing the dbclient property name.
    /// </summary>
    public static string PROPERTY_DBCLIENT = "DBCLIENT";

    /// <summary>
    /// string to set to the property name for dbconnection properties within the ConnectionProperties.
    /// </summary>
    public static string PROPERTY_DBCONN = "DB_CONNECTION_PROPERTIES";

    /// <summary>
    /// String to set for pro database instance name.
    /// </summary>
    public static string PROPERTY_PROJ_INSTANCE = "PROJECT_INSTANCE";

    /// <summary>
    /// String to set the AuthenticationMode property in the Property table.
    /// </summary>
    public static string PROPERTY_AUTHMODE = "AUTHENTICATION_MODE";

    /// <summary>
    /// string to set to the property name in HISTORICAL_TIMESTAMP table for Timestamp.
    /// </summary>
    public static string PROPERTY_HISTORICAL_TIMESTAMP = "HISTORICAL_TIMESTAMP";

    /// <summary>
    /// String to set to the property name in HISTORICAL_TIMESTAMP table for name.
    /// </summary>
    public static string PROPERTY_HISTORICAL_NAME = "HISTORICAL_NAME";

    /// <summary>
    /// Gets an array of strings of all Oracle property names.
    /// </summary>
    public static string[] PROPERTY_STORED_PROPS = new string[] {
      PROPERTY_DBCLIENT, PROPERTY_DBCONN, PROPERTY_DATABASE, PROPERTY_USER
    };

    /// <summary>
    /// Event id of the messages logged while repointing a map.
    /// </summary>
    public static int EVENTLOGID_INITIALIZE_ERROR = 101;

    /// <summary>
    /// Event id of the messages logged while firing change notifications.
    /// </summary>
    public static int EVENTLOGID_SEND_NOTIFICATION_MESSAGES = 102;

    /// <summary>
    /// Help is a relative folder name with no separators, unlike the other folder paths in this
    /// class.
    /// </summary>
    public static string PATH_TO_HELP = @"Help";
    /// <summary>
    /// This is only the file name of the help file, with no folder.
    /// </summary>
    public static string HELPCHM_NAME = "arcgis_workflow_manager.chm";
  }
}
