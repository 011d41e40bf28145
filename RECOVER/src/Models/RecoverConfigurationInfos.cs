namespace RECOVER.Models
{
    /// <summary>
    /// Static class containing information about the RECOVER configuration.
    /// </summary>
    public static class RecoverConfigurationInfos
    {
        /// <summary>
        /// Versions der Dateien und Software
        /// </summary>
        public static string ProgramVersion = "4.3.0";
        /// <summary>
        /// Kept separate from the program version, so the file format version can stay fixed while
        /// the program version changes.
        /// </summary>
        public static string FileVersion = "v4";
    }
}
