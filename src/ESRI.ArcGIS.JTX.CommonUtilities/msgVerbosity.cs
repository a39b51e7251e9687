using ESRI.ArcGIS.JTX;

namespace ESRI.ArcGIS.JTX.CommonUtilities
{
    /// <summary>
    /// Log levels of the library's own messages, on the scale of jtxLogLevel.
    /// </summary>
    public static class msgVerbosity
    {
        /// <summary>
        /// Verbose messages: one step above general information, so they count only when the LogLevel setting asks for verbose logging.
        /// </summary>
        public const int verboseAlways = (int)jtxLogLevel.jtxLogLevelGeneralInformation + 1;
    }
}
