/*
 * Plain data holder for one entry of a configuration file list. It has no logic; whoever builds
 * the list fills in every value.
 */
namespace RECOVER.Models
{
    /// <summary> One configuration file of the list </summary>
    public class Files
    {
        public int FileId { get; set; }
        public string FileName { get; set; }
        public string FileChanged { get; set; }
        public string FileCreated { get; set; }
        public string OnlyNameWithoutExtension { get; set; }
        public string FilePath { get; set; }
        public string FileVersion { get; set; }
        public bool FileIsEnabled { get; set; }
    }
}
