using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using RECOVER.Infrastructure;
using RECOVER.ViewModels;

namespace RECOVER.Models
{
    /// <summary>
    /// Lists the .zalbedor files of one folder and keeps that list current through a
    /// FileSystemWatcher. ConfigurationFilesSourcePath must end with a path separator, because
    /// every path here is built by plain string concatenation.
    /// </summary>
    public class DataFiles : ViewModelBase
    {
        private DirectoryInfo _dir;
        private string[] _extensions;
        private ObservableCollection<Files> _filesListLocal;
        public string ConfigurationFilesSourcePath;

        public FileSystemWatcher Filewatcher;

        public ObservableCollection<Files> FilesListLocal
        {
            get => _filesListLocal;
            set
            {
                if (_filesListLocal == value) return;
                _filesListLocal = value;
                NotifyPropertyChanged("FilesListLocal");
            }
        }

        //Configuration Files files actions
        public string CheckTargetFileExist(string filetargetname, string filessourcepath)
        {
            var filenameWithExtension = AddExtensionToPath(filetargetname);
            var existingFile           = filessourcepath + filenameWithExtension;
            // Appends " - Copy" until the name is free, so "A" becomes "A - Copy.zalbedor", then "A
            // - Copy - Copy.zalbedor", and so on. The loop ends only when no file with that name
            // exists.
            while (File.Exists(existingFile))
            {
                filetargetname        = ExtendNameConfiguration(filetargetname);
                filenameWithExtension = AddExtensionToPath(filetargetname);
                existingFile          = filessourcepath + filenameWithExtension;
            }

            return existingFile;
        }

        public bool CopyConfiguration(string filesourcename, string filessourcepath)
        {
            // The copy suffix is applied once before the existence check, so a copy of "Setup" is
            // tried first as "Setup - Copy".
            var newfilenamestructure = ExtendNameConfiguration(filesourcename);
            var filename             = CheckTargetFileExist(newfilenamestructure, filessourcepath);
            // The source name is expected without its extension; ".zalbedor" is added here.
            var fileNameWithExtension = AddExtensionToPath(filessourcepath + filesourcename);

            try
            {
                if (fileNameWithExtension != null) if (filename != null) File.Copy(fileNameWithExtension, filename);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool DeleteFile(string filename, string filepath)
        {
            var filePath = filepath + filename;
            try
            {
                File.Delete(filePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool ExportFile(string filename, TypeOfFile typeoffile)
        {
            var  exportfilepath = true; //export action considered true in first place. Exception for time of check/use
            var saveFileDialog1 = new SaveFileDialog();

            switch (typeoffile)
            {
                case TypeOfFile.Configuration:
                    saveFileDialog1.Filter      = "ZALBEDOR Recover files (.zalbedor)|*.zalbedor|All Files (*.*)|*.*";
                    saveFileDialog1.FilterIndex = 1;
                    saveFileDialog1.FileName    = Path.GetFileNameWithoutExtension(filename);
                    saveFileDialog1.Title       = "Export ZALBEDOR RECOVER Configuration file";
                    break;

                case TypeOfFile.Profile:
                    saveFileDialog1.Filter      = "CSV files (*.csv)|*.csv";
                    saveFileDialog1.FilterIndex = 1;
                    saveFileDialog1.FileName    = saveFileDialog1.FileName = Path.GetFileNameWithoutExtension(filename);
                    saveFileDialog1.Title       = "Export ZALBEDOR RECOVER Profile file";
                    break;
            }

            saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                var exportfilename = saveFileDialog1.FileName;
                // A file already at the chosen target is overwritten by the copy; when the copy
                // fails, it stays as it was and the export gives false.
                try
                {
                    var filesource = filename;
                    File.Copy(filesource, exportfilename, true);
                }
                catch
                {
                    exportfilepath = false;
                }
            }
            else
            {
                // A cancelled dialog returns true, so callers cannot tell a cancel from a
                // successful export.
                exportfilepath = true; //File is considered as exported if export operation was canceled by the user
            }

            return exportfilepath;
        }

        public bool ImportFile(string filestargetpath, TypeOfFile typeoffile)
        {
            var importfilepath = false; //import action considered false in first place. Exception for time of check/use
            var dlg            = new OpenFileDialog();

            switch (typeoffile)
            {
                case TypeOfFile.Configuration: //File type is configuration
                    dlg.Filter          = "ZALBEDOR Recover files (.zalbedor)|*.zalbedor|All Files (*.*)|*.*";
                    dlg.FilterIndex     = 1;
                    dlg.Title           = "Import ZALBEDOR RECOVER configuration file";
                    dlg.Multiselect     = true;
                    break;

                case TypeOfFile.Profile: //File type is profile
                    dlg.Filter          = "CSV files (*.csv)|*.csv";
                    dlg.FilterIndex     = 1;
                    dlg.Title           = "Import ZALBEDOR RECOVER Profile file";
                    dlg.Multiselect     = true;
                    break;
            }

            if (dlg.ShowDialog() == DialogResult.OK)
                try
                {
                    // Files are copied one by one with overwrite on. If one copy fails, the files
                    // already copied stay in the target folder and the result becomes false.
                    for (var i = 0; i < dlg.FileNames.Length; i++)
                    {
                        var sourcefullpath = dlg.FileNames[i];
                        // filestargetpath must end with a separator for the file name to land
                        // inside that folder.
                        var targetpath    = filestargetpath + Path.GetFileName(sourcefullpath);
                        File.Copy(sourcefullpath, targetpath, true);
                        importfilepath = true;
                    }
                }
                catch (Exception e) ////Exception catch if file open throws (There is an exception: this file may be open in another app.
                {
                    MessageBox.Show(e.ToString());
                    importfilepath = false;
                }
            else
                importfilepath = true; //File considered as imported if user cancel file choosen

            return importfilepath;
        }

        public void InitializeFiles()
        {
            // The list is created before the watcher starts, so FilesListLocal is never null once
            // events begin to arrive.
            FilesListLocal = new ObservableCollection<Files>();

            Filewatcher = new FileSystemWatcher
            {
                Filter                = "*.zalbedor",
                Path                = ConfigurationFilesSourcePath,
            };
            // Create, change, delete and rename all lead to a full rebuild of the list. These
            // handlers run on a watcher thread, not on the UI thread.
            Filewatcher.Created += FileOnchanged;
            Filewatcher.Changed += FileOnchanged;
            Filewatcher.Deleted += FileOnchanged;
            Filewatcher.Renamed += FileOnRenamed;

            _dir        = new DirectoryInfo(ConfigurationFilesSourcePath);
            _extensions = new[] {".zalbedor"};
            // Events are enabled once _dir is assigned, so RefreshFilesList never sees a null _dir.
            Filewatcher.EnableRaisingEvents = true;

            RefreshFilesList();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RefreshFilesList()
        {
            // Observers briefly see an empty list before the filled one is assigned at the end.
            FilesListLocal = new ObservableCollection<Files>();
            var id = 0;
            var filet = new ObservableCollection<Files>();

            // Extensions are compared in lower case, so ".ZALBEDOR" also matches. The watcher
            // filter only sees "*.zalbedor".
            foreach (var FI in _dir.GetFiles()
                .Where(f => _extensions.Contains(f.Extension.ToLower()))
                .ToArray()) //Loop to select only .zalbedor files
            {
                var fileversion = Xmlimpexp.ReadFileVersionFromXmlFile(ConfigurationFilesSourcePath, FI.Name);

                // Files whose version cannot be read are skipped and do not use an id, so ids stay
                // consecutive from 1 among the listed files only.
                if (fileversion == null) //If null, file is not a valid configuration file ==> continue to next file
                    continue;
                id++;

                filet.Add(new Files
                {
                    FileId = id,
                    FileName = FI.Name,
                    FileChanged = FI.LastWriteTime.ToString(),
                    FileCreated = FI.CreationTime.ToString(),
                    OnlyNameWithoutExtension = Path.GetFileNameWithoutExtension(FI.Name),
                    FilePath = ConfigurationFilesSourcePath,
                    FileVersion = fileversion
                });

                // Only files whose version equals the current configuration version exactly are
                // enabled; older and newer versions are listed but disabled.
                if (fileversion.CompareTo(RecoverConfigurationInfos.FileVersion) != 0)
                    filet.Last().FileIsEnabled = false;
                else
                    filet.Last().FileIsEnabled = true;
            }

            // The new collection replaces the old one instead of being filled in place, so
            // property-change listeners rebind once to the complete list.
            FilesListLocal = filet;
        }

        private static string AddExtensionToPath(string path)
        {
            return path + ".zalbedor";
        }

        private static string ExtendNameConfiguration(string path)
        {
            return path + " - Copy";
        }

        private void FileOnchanged(object sender, FileSystemEventArgs e)
        {
            RefreshFilesList();
        }

        private void FileOnRenamed(object sender, RenamedEventArgs e)
        {
            RefreshFilesList();
        }
    }
}
