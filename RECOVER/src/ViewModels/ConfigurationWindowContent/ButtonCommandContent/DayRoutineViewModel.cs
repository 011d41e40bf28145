/*
 * Drives the day routine settings page. It keeps two page view models, Df and Dn, and shows one of
 * them according to two checkboxes. It also saves and loads their curves as semicolon-separated
 * .csv profiles in GlobalVars.ProfileSourcePath. A FileSystemWatcher on that folder keeps
 * ProfilesList in step with the files there. The constructor wires the buttons to load, save,
 * import, export, delete, reset-to-default and point clearing. CheckModus picks the page and the
 * mode; the checkbox setters and the reset command call it. Df and Dn must sit at indexes 0 and 1
 * of PageDayRoutineViewModels before CheckModus first runs.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using RECOVER.Infrastructure;
using RECOVER.Models;
using static RECOVER.Models.GlobalList;
using RECOVER.ViewModels.ConfigurationWindowContent.ButtonCommandContent.DayRoutineContent;
using RECOVER.Views.ConfigurationWindowContent.ButtonCommandContent;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace RECOVER.ViewModels.ConfigurationWindowContent.ButtonCommandContent
{
    public class DayRoutineViewModel : ButtonCommandViewModelBase
    {
        #region *** Private Fields ***

        /// <summary>
        /// Backs ClearPointVisibility, which CheckModus sets to true in the two dynamic modes and
        /// to false in the two static ones.
        /// </summary>
        private bool _clearPointVisibility;
        /// <summary>
        /// _dir and _extensions are set only by InitializeFiles, and RefreshFilesList reads both,
        /// so a refresh before InitializeFiles would fail on the null directory.
        /// </summary>
        private DirectoryInfo _dir;
        private bool _dynamicsettingsischecked;

        private bool _expertmodusischecked;

        private string[] _extensions;

        private ObservableCollection<string> _profileslist;

        private string _selectedprofile;

        /// <summary>
        /// Holds the split fields of the row LoadData is parsing; it is overwritten for each line
        /// read.
        /// </summary>
        private string[] _values;
        private ICommand _changeDayRoutinePageCommand;
        private IPageDayRoutineViewModel _currentDayRoutinePageViewModel;
        /// <summary>
        /// Readonly and initialised to false, so each checkbox setter calls CheckModus whenever its
        /// value actually changes.
        /// </summary>
        private readonly bool InUpdateLoop = false;
        /// <summary>
        /// One-shot flags: CheckModus loads a mode's default data only while that mode's flag is
        /// true, then clears it. ImportDefaultData sets both flags back to true.
        /// </summary>
        private bool _loadDynamicDefault = true;

        private bool _loadStaticDefault = true;

        /// <summary>
        /// Created lazily by the PageDayRoutineViewModels getter the first time it is read.
        /// </summary>
        private List<IPageDayRoutineViewModel> _pageDayRoutineViewModels;
        /// <summary>
        /// Starts true, so the delete button counts as visible until one of the built-in profile
        /// names is selected.
        /// </summary>
        private bool _defaultProfileBool = true;

        /// <summary>
        /// Each delete, export and import action replaces this with a fresh DataFiles instance.
        /// </summary>
        private DataFiles DF;

        #endregion *** Private Fields ***

        #region *** Public Fields ***

        /// <summary>
        /// CheckModus sets this to StaticBasicDoffEoff in both static modes and to
        /// DynamicBasicDonEoff in both dynamic modes, whatever the expert setting.
        /// </summary>
        public DayRoutineOptions Dayroutineoptions;
        /// <summary>
        /// Df is added at index 0 and Dn at index 1 of PageDayRoutineViewModels, and CheckModus
        /// selects pages by those indexes.
        /// </summary>
        public DoffViewModel Df;
        public DonViewModel Dn;
        /// <summary>
        /// Created by InitializeFiles; all four of its events end in RefreshFilesList.
        /// </summary>
        public FileSystemWatcher Filewatcher;
        /// <summary>
        /// SaveData replaces ProRename and Prwvm on every call and reads Prwvm only after the modal
        /// dialog has closed.
        /// </summary>
        public ProfileRenameWindow ProRename;
        public ProfileRenameWindowViewModel Prwvm;

        #endregion *** Public Fields ***

        #region *** Public Properties ***

        public List<NodesPositions> BrightnessList { get; private set; }

        public ICommand ClearPoints { get; set; }

        public bool ClearPointVisibility
        {
            get => _clearPointVisibility;
            set
            {
                _clearPointVisibility = value;
                NotifyPropertyChanged("ClearPointVisibility");
            }
        }

        public List<NodesPositions>[] DefaultColorDataSet { get; set; }

        public List<NodesPositions>[] DefaultColorDataSetStatic { get; set; }

        public ICommand DefaultProfile { get; set; }

        public ICommand DeleteProfile { get; set; }

        /// <summary>
        /// Only a real change notifies and reruns CheckModus. Assigning the current value does
        /// nothing, so loading a profile saved in the mode already shown does not call CheckModus
        /// from here.
        /// </summary>
        public bool DynamicSettingsIsChecked
        {
            get => _dynamicsettingsischecked;
            set
            {
                if (_dynamicsettingsischecked != value)
                {
                    _dynamicsettingsischecked = value;

                    NotifyPropertyChanged("DynamicSettingsIsChecked");

                    if (!InUpdateLoop)

                        CheckModus();
                }
            }
        }

        /// <summary>
        /// Like the dynamic flag, this only reruns CheckModus on a change. For example, turning
        /// expert mode on while dynamic is off keeps page 0 and only sets
        /// Df.ExpertModusPotenciometers to true.
        /// </summary>
        public bool ExpertModusIsChecked
        {
            get => _expertmodusischecked;
            set
            {
                if (_expertmodusischecked != value)
                {
                    _expertmodusischecked = value;

                    NotifyPropertyChanged("ExpertModusIsChecked");

                    if (!InUpdateLoop)

                        CheckModus();
                }
            }
        }

        public ICommand ExportProfile { get; set; }

        public ICommand ImportProfile { get; set; }

        public ICommand LoadProfile { get; set; }

        public List<NodesPositions> Positionlist { get; set; }

        /// <summary>
        /// RefreshFilesList replaces the whole collection instead of editing it, so bindings see
        /// the change through this setter's notification.
        /// </summary>
        public ObservableCollection<string> ProfilesList
        {
            get => _profileslist;
            set
            {
                _profileslist = value;
                NotifyPropertyChanged("ProfilesList");
            }
        }

        public ICommand SaveProfile { get; set; }

        /// <summary>
        /// There is no equality check: every assignment, even of the same name, notifies and then
        /// re-evaluates DefaultProfileBool.
        /// </summary>
        public string SelectedProfile
        {
            get => _selectedprofile;
            set
            {
                _selectedprofile = value;
                NotifyPropertyChanged("SelectedProfile");
                SelectedProfileMethod();
            }
        }

        /// <summary>
        /// A null selection leaves DefaultProfileBool at its previous value. The eight names are
        /// compared with string ==, which is ordinal and case-sensitive, so "modus - eco" counts as
        /// a user profile and gets true.
        /// </summary>
        private void SelectedProfileMethod()
        {
            if (SelectedProfile != null)
            {
                if (SelectedProfile == "Jahresverlauf - Frühling-Vorherbst" ||
                    SelectedProfile == "Jahresverlauf - Sommer" ||
                    SelectedProfile == "Jahresverlauf - Vorfrühling-Spätherbst" ||
                    SelectedProfile == "Jahresverlauf - Winter" ||
                    SelectedProfile == "Modus - Active"||
                    SelectedProfile=="Modus - ECO"||
                    SelectedProfile=="Modus - MAX"|| 
                    SelectedProfile=="Modus - Syncron")
                {
                    DefaultProfileBool = false;
                    //delete button darf nicht sichtbar sein
                }
                else
                {
                    DefaultProfileBool = true; //delete button muss sichtbar sein
                }
            }
        }

        /// <summary>
        /// False for the built-in names listed in SelectedProfileMethod and true for any other
        /// selected name.
        /// </summary>
        public bool DefaultProfileBool
        {
            get => _defaultProfileBool;
            set
            {
                _defaultProfileBool = value;
                NotifyPropertyChanged("DefaultProfileBool");
            }
        }

        //Color profile für Statische Lichtsteuerung
        public IList<ColorItem> StaticLightColorProfiles { get; private set; }

        #endregion *** Public Properties ***

        #region *** Constructor ***

        /// <summary>
        /// The order matters. Df and Dn are added before CheckModus reads indexes 0 and 1. Both
        /// checkboxes start false, so the first CheckModus takes the static branch and runs
        /// Df.TransforPointsIntoNodes once.
        /// </summary>
        public DayRoutineViewModel()
        {
            // The localised "DayRoutine" text in the current culture is used both as the combo box
            // entry and as the button function name.
            var rm = new ResourceManager("RECOVER.Languages.Language",
              System.Reflection.Assembly.GetExecutingAssembly()
              );
            var name = rm.GetString("DayRoutine", TranslationSource.Instance.CurrentCulture);

            Df = new DoffViewModel();
            Dn = new DonViewModel();
            PageDayRoutineViewModels.Add(Df);
            PageDayRoutineViewModels.Add(Dn);
            LoadProfile = new RelayCommand(param => LoadData());
            ImportProfile = new RelayCommand(param => ImportData());
            ExportProfile = new RelayCommand(param => ExportData());
            DefaultProfile = new RelayCommand(param => ImportDefaultData());
            DeleteProfile = new RelayCommand(param => DeleteProfileData());
            SaveProfile = new RelayCommand(param => SaveData());
            ClearPoints = new RelayCommand(param => ClearPointsDiagram());


            // startuprund der Page daily routine
            CurrentDayRoutineViewModel = PageDayRoutineViewModels[0];
            // With both flags still false, this shows page 0 and clears _loadStaticDefault, so
            // later static switches keep Df's points.
            CheckModus();
            // FileSystemWatcher.Path throws ArgumentException for a folder that does not exist, so
            // construction fails when ProfileSourcePath is missing.
            InitializeFiles();
            NameComboBox = name;
            ButtonFunctionName = name;
            AvailableCommand = AvailableCommands.DayRoutine;
        }

        /// <summary>
        /// Always acts on Dn, whichever page is shown; ClearPointVisibility is true only while a
        /// dynamic page is active.
        /// </summary>
        public void ClearPointsDiagram()
        {
            Dn.ClearPointData();
        }

        #endregion *** Constructor ***

        #region *** Public Methods ***

        /// <summary>
        /// Watches the profile folder and fills the profile list
        /// </summary>
        public void InitializeFiles()
        {
            Filewatcher = new FileSystemWatcher();
            // The filter limits events to names matching *.csv. Renamed needs its own handler
            // because it passes RenamedEventArgs, but both handlers just rebuild the list.
            Filewatcher.Filter = "*.csv";
            Filewatcher.Path = GlobalVars.ProfileSourcePath;
            // Handlers are attached before EnableRaisingEvents is switched on, so no event is
            // raised with nobody listening.
            Filewatcher.Created += FileOnchanged;
            Filewatcher.Changed += FileOnchanged;
            Filewatcher.Deleted += FileOnchanged;
            Filewatcher.Renamed += FileOnRenamed;
            Filewatcher.EnableRaisingEvents = true;

            // Fills the list once at start; after this only watcher events trigger refreshes.
            _dir = new DirectoryInfo(GlobalVars.ProfileSourcePath);
            _extensions = new[] { ".csv" };
            RefreshFilesList();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RefreshFilesList()
        {
            // A new collection is filled and then assigned, so the binding is notified through
            // the ProfilesList property and never sees a collection change off the UI thread.
            // Watcher events run one refresh at a time.
            var profiles = new ObservableCollection<string>();
            int counter = 0;
            try
            {
                // The extension is lower-cased before it is compared, so "Sommer.CSV" passes the
                // filter and is listed as "Sommer". The Contains check keeps each name in the list
                // once.
                foreach (var fi in _dir.GetFiles()
                            .Where(x => _extensions.Contains(x.Extension.ToLower()))
                            .ToArray())
                {
                    counter++;
                    // The name is stripped of its extension before the check, so it matches the
                    // text the user selects and that the other actions turn back into name +
                    // ".csv".
                    bool contains = profiles.Contains(Path.GetFileNameWithoutExtension(fi.Name));

                    if (fi != null && !contains)
                    {
                        profiles.Add(Path.GetFileNameWithoutExtension(fi.Name));
                    }
                }
            }
            catch (Exception)
            { }
            ProfilesList = profiles;
        }

        #endregion *** Public Methods ***

        #region *** Private Methods ***

        /// <summary>
        /// The four ifs cover each combination of the two flags once, so exactly one branch runs
        /// per call. Static branches show page 0 and differ only in Df.ExpertModusPotenciometers.
        /// Dynamic branches show page 1 and differ only in Dn.ExpertModusDiagrams.
        /// </summary>
        private void CheckModus()
        {
            #region statischer Tagesverlauf und nur Normal Modus an

            if (!DynamicSettingsIsChecked && !ExpertModusIsChecked)
            {
                CurrentDayRoutineViewModel = PageDayRoutineViewModels[0];
                Dayroutineoptions = DayRoutineOptions.StaticBasicDoffEoff;
                Df.ExpertModusPotenciometers = false;
                ClearPointVisibility = false;
                // Example: at start the static default is loaded once. Later switching static
                // expert on and off finds _loadStaticDefault false, so TransforPointsIntoNodes is
                // not run again and the current points stay.
                if (_loadStaticDefault)
                {
                    Df.TransforPointsIntoNodes();
                    _loadStaticDefault = false;
                }
            }

            #endregion statischer Tagesverlauf und nur Normal Modus an

            #region statischer Tagesverlauf und Expert Modus an

            if (!DynamicSettingsIsChecked && ExpertModusIsChecked)
            {
                CurrentDayRoutineViewModel = PageDayRoutineViewModels[0];
                Dayroutineoptions = DayRoutineOptions.StaticBasicDoffEoff;
                Df.ExpertModusPotenciometers = true;
                ClearPointVisibility = false;
                if (_loadStaticDefault)
                {
                    Df.TransforPointsIntoNodes();
                    _loadStaticDefault = false;
                }
            }

            #endregion statischer Tagesverlauf und Expert Modus an
            #region dynamischer Tagesverlauf und nur Normal Modus an

            if (DynamicSettingsIsChecked && !ExpertModusIsChecked)
            {
                CurrentDayRoutineViewModel = PageDayRoutineViewModels[1];
                Dayroutineoptions = DayRoutineOptions.DynamicBasicDonEoff;
                Dn.ExpertModusDiagrams = false;

                ClearPointVisibility = true;
                // Dn.IsLoadingDefault is true only while LoadDefaultConfiguration runs.
                // _loadDynamicDefault is cleared so the default loads only on the first entry into
                // a dynamic mode, or after ImportDefaultData.
                if (_loadDynamicDefault)
                {
                    Dn.IsLoadingDefault = true;
                    Dn.LoadDefaultConfiguration();
                    _loadDynamicDefault = false;
                    Dn.IsLoadingDefault = false;
                }
            }

            #endregion dynamischer Tagesverlauf und nur Normal Modus an

            #region dynamischer Tagesverlauf und Experten Modus an

            if (DynamicSettingsIsChecked && ExpertModusIsChecked)
            {
                CurrentDayRoutineViewModel = PageDayRoutineViewModels[1];
                Dayroutineoptions = DayRoutineOptions.DynamicBasicDonEoff;
                Dn.ExpertModusDiagrams = true;

                ClearPointVisibility = true;
                if (_loadDynamicDefault)
                {
                    Dn.IsLoadingDefault = true;
                    Dn.LoadDefaultConfiguration();
                    _loadDynamicDefault = false;
                    Dn.IsLoadingDefault = false;
                }
            }

            #endregion dynamischer Tagesverlauf und Experten Modus an
        }

        /// <summary>
        /// Deleting the file raises the watcher's Deleted event, which rebuilds ProfilesList.
        /// SelectedProfile itself is not cleared here.
        /// </summary>
        private void DeleteProfileData()
        {
            if (SelectedProfile != null)
            {
                DF = new DataFiles();
                // Unlike load, save and export, this passes the folder separately and prefixes the
                // name with a backslash, so the two paths are built in different ways.
                string choosenFile = "\\" + SelectedProfile + ".csv";
                DF.DeleteFile(choosenFile, GlobalVars.ProfileSourcePath);
            }
            else
            {
                //Language
                var rm = new ResourceManager("RECOVER.Languages.Language",
                System.Reflection.Assembly.GetExecutingAssembly()
                );
                string title = rm.GetString("Error", TranslationSource.Instance.CurrentCulture);
                string message = rm.GetString("NoProfileSelected", TranslationSource.Instance.CurrentCulture);

                //Dlg
                Application.Current.Dispatcher.Invoke(() =>
                    Application
                    .Current
                    .Windows
                    .OfType<MetroWindow>()
                    .FirstOrDefault(x => x.IsActive)
                    ?.ShowMessageAsync(title, message)
                );
            }
        }

        private void ExportData()
        {
            if (SelectedProfile != null)
            {
                DF = new DataFiles();
                // ProfileSourcePath is joined to the name with no separator, so this path points
                // into the folder only if ProfileSourcePath ends with one. LoadData and SaveData
                // build their paths the same way.
                string defaultname = GlobalVars.ProfileSourcePath + SelectedProfile + ".csv";
                DF.ExportFile(defaultname, TypeOfFile.Profile);
            }
            else
            {
                var rm = new ResourceManager("RECOVER.Languages.Language",
                System.Reflection.Assembly.GetExecutingAssembly());
                string title = rm.GetString("Error", TranslationSource.Instance.CurrentCulture);
                string message = rm.GetString("NoProfileSelected", TranslationSource.Instance.CurrentCulture);

                //Dlg
                Application.Current.Dispatcher.Invoke(() =>
                    Application
                    .Current
                    .Windows
                    .OfType<MetroWindow>()
                    .FirstOrDefault(x => x.IsActive)
                    ?.ShowMessageAsync(title, message)
                );
            }
        }

        /// <summary>
        /// Watcher events arrive off the UI thread and ignore their arguments. They rebuild the
        /// whole list, and the Synchronized attribute on RefreshFilesList makes them run one after
        /// another.
        /// </summary>
        private void FileOnchanged(object sender, FileSystemEventArgs e)
        {
            RefreshFilesList();
        }

        private void FileOnRenamed(object sender, RenamedEventArgs e)
        {
            RefreshFilesList();
        }

        /// <summary>
        /// DataFiles.ImportFile is given ProfileSourcePath as its target, and a .csv file that
        /// lands there shows up in ProfilesList through the watcher.
        /// </summary>
        private void ImportData()
        {
            DF = new DataFiles();
            DF.ImportFile(GlobalVars.ProfileSourcePath, TypeOfFile.Profile);
        }

        /// <summary>
        /// Only the branch for the current mode reloads at once. The other flag stays true, so that
        /// mode's defaults load the first time it is entered.
        /// </summary>
        private void ImportDefaultData()
        {
            _loadStaticDefault = true;
            _loadDynamicDefault = true;
            CheckModus();
        }

        /// <summary>
        /// Row 0 holds three 0/1 flags: dynamic, expert and light sensor. Each later row holds
        /// fifteen columns, five hour;minute;value triples. For example, "1;0;1;" turns dynamic on,
        /// expert off and the light sensor dependence on; any non-zero integer reads as true, and a
        /// non-integer throws.
        /// </summary>
        private void LoadData()
        {
            if (SelectedProfile != null)
            {

                string choosenFile = GlobalVars.ProfileSourcePath + SelectedProfile + ".csv";
                var dslist = new List<string>();
                var delist = new List<string>();
                var falist = new List<string>();
                var galist = new List<string>();
                var ilist = new List<string>();
                var jlist = new List<string>();
                var mlist = new List<string>();
                var plist = new List<string>();
                var rlist = new List<string>();
                var slist = new List<string>();
                var blist = new List<string>();
                var ylist = new List<string>();
                var aslist = new List<string>();
                var bylist = new List<string>();
                var dolist = new List<string>();

                // The file is opened before the try, so if opening fails there is no reader to
                // close. Parse errors inside the try are not caught here; the finally only closes
                // the reader and lets them propagate.
                StreamReader myDataStream = new StreamReader(File.OpenRead(choosenFile));
                bool check = false;
                bool exchceck = false;
                bool ntccheck = false;
                try
                {
                    int trackerrow = 0;
                    while (!myDataStream.EndOfStream)
                    {
                        string row = myDataStream.ReadLine();
                        // Rows written by SaveData end with ';', so Split yields 16 fields for a
                        // data row and 4 for the header. A data row with fewer than 15 fields
                        // throws IndexOutOfRangeException.
                        _values = row.Split(';');
                        if (trackerrow == 0)
                        {
                            check = Convert.ToBoolean(Convert.ToInt32(_values[0]));
                            exchceck = Convert.ToBoolean(Convert.ToInt32(_values[1]));
                            ntccheck = Convert.ToBoolean(Convert.ToInt32(_values[2]));
                        }
                        else
                        {
                            // Columns 0–2, 3–5, 6–8 and 9–11 go to curves 1 to 4 of the dynamic
                            // load, and columns 12–14 to curve 0, mirroring the column order
                            // SaveData writes.
                            dslist.Add(_values[0]);
                            delist.Add(_values[1]);
                            falist.Add(_values[2]);
                            galist.Add(_values[3]);
                            ilist.Add(_values[4]);
                            jlist.Add(_values[5]);
                            mlist.Add(_values[6]);
                            plist.Add(_values[7]);
                            rlist.Add(_values[8]);
                            slist.Add(_values[9]);
                            blist.Add(_values[10]);
                            ylist.Add(_values[11]);
                            aslist.Add(_values[12]);
                            bylist.Add(_values[13]);
                            dolist.Add(_values[14]);
                        }

                        trackerrow++;
                    }
                }
                finally
                {
                    myDataStream.Close();
                    myDataStream.Dispose();
                }

                // These setters rerun CheckModus only when the flag changes. When a mode is
                // entered for the first time this way, its default data loads here, before the
                // profile's own points are applied below.
                DynamicSettingsIsChecked = check;
                ExpertModusIsChecked = exchceck;

                //statischer tagesverlauf
                if (check == false) //if dynamisch die checkbox is nicht gechekt
                {
                    var poslist = new List<NodesPositions>();
                    for (int i = 0; i < aslist.Count; i++)
                    {
                        poslist.Add(new NodesPositions()
                        {
                            Hour = Convert.ToDouble(aslist[i]),
                            Minutes = Convert.ToDouble(bylist[i]),
                            Value = Convert.ToDouble(dolist[i])
                        });
                    }

                    Df.LightSensorDependence = ntccheck;
                    Df.ImportPoints(poslist, Convert.ToInt32(falist[0]), Convert.ToInt32(jlist[0]), Convert.ToInt32(rlist[0]), Convert.ToInt32(ylist[0]));
                }
                else //dynamisch diagram
                {
                    // Dn.IsLoading is true while the editing mode is applied and the curves are
                    // built, and it is back to false before LoadConfiguration is called.
                    Dn.IsLoading = true;
                    Dn.LightSensorDependence = ntccheck;
                    Dn.ApplyEditingMode();
                    // Six curves are passed, but no column feeds index 5, so it always stays
                    // empty.
                    var defaultlst = new List<NodesPositions>[6];
                    defaultlst[0] = new List<NodesPositions>();
                    defaultlst[1] = new List<NodesPositions>();
                    defaultlst[2] = new List<NodesPositions>();
                    defaultlst[3] = new List<NodesPositions>();
                    defaultlst[4] = new List<NodesPositions>();
                    defaultlst[5] = new List<NodesPositions>();

                    for (int i = 0; i < aslist.Count; i++)
                    {
                        // A triple with any empty cell is skipped, which drops the padding
                        // SaveData writes for shorter curves. Example: curve 1 with 2 points and
                        // curve 0 with 3 give a third row empty in columns 0–11, so only
                        // defaultlst[0] gets a third point.
                        if (dslist[i] != "" && delist[i] != "" && falist[i] != "")
                        {
                            defaultlst[1].Add(new NodesPositions()
                            {
                                Hour = Convert.ToDouble(dslist[i]),
                                Minutes = Convert.ToDouble(delist[i]),
                                Value = Convert.ToDouble(falist[i])
                            });
                        }
                    }

                    for (int i = 0; i < jlist.Count; i++)
                    {
                        if (galist[i] != "" && ilist[i] != "" && jlist[i] != "")
                        {
                            defaultlst[2].Add(new NodesPositions()
                            {
                                Hour = Convert.ToDouble(galist[i]),
                                Minutes = Convert.ToDouble(ilist[i]),
                                Value = Convert.ToDouble(jlist[i])
                            });
                        }
                    }

                    for (int i = 0; i < rlist.Count; i++)
                    {
                        if (mlist[i] != "" && plist[i] != "" && rlist[i] != "")
                        {
                            defaultlst[3].Add(new NodesPositions()
                            {
                                Hour = Convert.ToDouble(mlist[i]),
                                Minutes = Convert.ToDouble(plist[i]),
                                Value = Convert.ToDouble(rlist[i])
                            });
                        }
                    }

                    for (int i = 0; i < ylist.Count; i++)
                    {
                        if (slist[i] != "" && blist[i] != "" && ylist[i] != "")
                        {
                            defaultlst[4].Add(new NodesPositions()
                            {
                                Hour = Convert.ToDouble(slist[i]),
                                Minutes = Convert.ToDouble(blist[i]),
                                Value = Convert.ToDouble(ylist[i])
                            });
                        }
                    }

                    for (int i = 0; i < dolist.Count; i++)
                    {
                        if (aslist[i] != "" && bylist[i] != "" && dolist[i] != "")
                        {
                            defaultlst[0].Add(new NodesPositions()
                            {
                                Hour = Convert.ToDouble(aslist[i]),
                                Minutes = Convert.ToDouble(bylist[i]),
                                Value = Convert.ToDouble(dolist[i])
                            });
                        }
                    }

                    Dn.IsLoading = false;
                    Dn.LoadConfiguration(defaultlst);
                }
            }
            else
            {
                var rm = new ResourceManager("RECOVER.Languages.Language",
                System.Reflection.Assembly.GetExecutingAssembly());
                string title = rm.GetString("Error", TranslationSource.Instance.CurrentCulture);
                string message = rm.GetString("NoProfileSelected", TranslationSource.Instance.CurrentCulture);

                //Dlg
                Application.Current.Dispatcher.Invoke(() =>
                    Application
                    .Current
                    .Windows
                    .OfType<MetroWindow>()
                    .FirstOrDefault(x => x.IsActive)
                    ?.ShowMessageAsync(title, message)
                );
            }
        }

        /// <summary>
        /// Opens the rename dialog modally and then reads its view model. An empty name shows an
        /// error and a null name returns silently. Any other name writes the file only when
        /// DialogResult is true.
        /// </summary>
        private void SaveData()
        {
            Prwvm = new ProfileRenameWindowViewModel();
            ProRename = new ProfileRenameWindow
            {
                DataContext = Prwvm
            };
            ProRename.ShowDialog();

            if (Prwvm.ProfileName == "")
            {
                var rm = new ResourceManager("RECOVER.Languages.Language",
                System.Reflection.Assembly.GetExecutingAssembly()
                );
                string title = rm.GetString("Error", TranslationSource.Instance.CurrentCulture);
                string message = rm.GetString("NoNameIsEntered", TranslationSource.Instance.CurrentCulture);

                //Dlg
                Application.Current.Dispatcher.Invoke(() =>
                    Application
                    .Current
                    .Windows
                    .OfType<MetroWindow>()
                    .FirstOrDefault(x => x.IsActive)?
                    .ShowMessageAsync(title, message)
                );
            }
            else
            {
                if (Prwvm.ProfileName == null)
                {
                    return;
                }
                else
                {
                    string filename = Prwvm.ProfileName;
                    // A dialog closed with DialogResult false, or with none set, writes nothing.
                    if (Prwvm.DialogResult.HasValue)
                    {
                        if (Prwvm.DialogResult.Value)
                        {
                            if (Prwvm.DialogResult.HasValue)
                            {
                                try
                                {
                                    // Filled below for static mode. In dynamic mode
                                    // Dn.ExportPoints replaces the whole array through its out
                                    // parameter.
                                    var defaultlst = new List<NodesPositions>[6];
                                    int lux = 0;
                                    int expertmode = 0;
                                    int dynamicmode = 0;

                                    //statischer tagesverlauf
                                    if (DynamicSettingsIsChecked == false)
                                    {
                                        //light sensor abhängkeit umgebungslicht
                                        lux = Convert.ToInt32(Df.LightSensorDependence);
                                        //suche brightness der sliders
                                        Df.ExportPoints();
                                        var color = new ColorItem();
                                        color.LightColor2200Kproc = Convert.ToInt32(Df.FirstSliderValue);
                                        color.LightColor2700Kproc = Convert.ToInt32(Df.SecondSliderValue);
                                        color.LightColor6500Kproc = Convert.ToInt32(Df.ThirdSliderValue);
                                        color.LightColorBlueproc = Convert.ToInt32(Df.FourKSliderValue);

                                        // Df.ExportPoints is called before the slider values and
                                        // Df.Positionlist are read. The points are copied into new
                                        // NodesPositions for curve 0.
                                        Positionlist = Df.Positionlist;

                                        //Fülle die defaultlst für die dann export methode
                                        defaultlst[0] = new List<NodesPositions>();
                                        defaultlst[1] = new List<NodesPositions>();
                                        defaultlst[2] = new List<NodesPositions>();
                                        defaultlst[3] = new List<NodesPositions>();
                                        defaultlst[4] = new List<NodesPositions>();
                                        defaultlst[5] = new List<NodesPositions>();

                                        for (int i = 0; i < Positionlist.Count; i++)
                                        {
                                            defaultlst[0].Add(new NodesPositions()
                                            {
                                                Hour = Positionlist[i].Hour,
                                                Minutes = Positionlist[i].Minutes,
                                                Value = Positionlist[i].Value
                                            });
                                        }
                                        //erzeuge starre flache gerrade für die beleuchtungsmittel
                                        defaultlst[1].Add(new NodesPositions()
                                        {
                                            Hour = 0,
                                            Minutes = 0,
                                            Value = color.LightColor2200Kproc
                                        });
                                        // Adding a second point at 23:59 with the same value makes
                                        // each colour channel flat over the whole day. For
                                        // example, the 6500K slider at 75 gives defaultlst[3] =
                                        // (0:00, 75), (23:59, 75).
                                        defaultlst[1].Add(new NodesPositions()
                                        {
                                            Hour = 23,
                                            Minutes = 59,
                                            Value = color.LightColor2200Kproc
                                        });
                                        //erzeuge starre flache gerrade für die beleuchtungsmittel
                                        defaultlst[2].Add(new NodesPositions()
                                        {
                                            Hour = 0,
                                            Minutes = 0,
                                            Value = color.LightColor2700Kproc
                                        });
                                        defaultlst[2].Add(new NodesPositions()
                                        {
                                            Hour = 23,
                                            Minutes = 59,
                                            Value = color.LightColor2700Kproc
                                        });
                                        //erzeuge starre flache gerrade für die beleuchtungsmittel
                                        defaultlst[3].Add(new NodesPositions()
                                        {
                                            Hour = 0,
                                            Minutes = 0,
                                            Value = color.LightColor6500Kproc
                                        });
                                        defaultlst[3].Add(new NodesPositions()
                                        {
                                            Hour = 23,
                                            Minutes = 59,
                                            Value = color.LightColor6500Kproc
                                        });
                                        //erzeuge starre flache gerrade für die beleuchtungsmittel
                                        defaultlst[4].Add(new NodesPositions()
                                        {
                                            Hour = 0,
                                            Minutes = 0,
                                            Value = color.LightColorBlueproc
                                        });
                                        defaultlst[4].Add(new NodesPositions()
                                        {
                                            Hour = 23,
                                            Minutes = 59,
                                            Value = color.LightColorBlueproc
                                        });
                                    }

                                    //dynamischer Tagesverlauf
                                    if (DynamicSettingsIsChecked == true)
                                    {
                                        // In dynamic mode the curves come entirely from Dn, and
                                        // the light sensor flag is read from Dn instead of Df.
                                        Dn.ExportPoints(out defaultlst);
                                        lux = Convert.ToInt32(Dn.LightSensorDependence);
                                    }

                                    // StreamWriter(path) creates the file or overwrites one of the
                                    // same name. The write raises watcher events, which refresh
                                    // ProfilesList.
                                    StreamWriter sw = new StreamWriter(GlobalVars.ProfileSourcePath + filename + ".csv");
                                    expertmode = Convert.ToInt32(ExpertModusIsChecked);
                                    dynamicmode = Convert.ToInt32(DynamicSettingsIsChecked);
                                    // Example header: dynamic on, expert off, light sensor on
                                    // gives "1;0;1;\n". The trailing ';' produces a fourth empty
                                    // field, which LoadData ignores.
                                    string csvdata0 = dynamicmode.ToString() + ";" + expertmode.ToString() + ";" + lux.ToString() + ";" + "\n";
                                    //Schreibe in Datei
                                    sw.Write(csvdata0);
                                    // Only curves 0–4 are counted and written; index 5 never
                                    // reaches the file.
                                    var lengths = new[]
                                    {
                                        defaultlst[0].Count,
                                        defaultlst[1].Count,
                                        defaultlst[2].Count,
                                        defaultlst[3].Count,
                                        defaultlst[4].Count
                                    };
                                    // The row count is the longest curve. Shorter curves are
                                    // padded with empty cells, which LoadData skips.
                                    var maxLength = lengths.Max();

                                    for (int i = 0; i < maxLength; ++i)
                                    {
                                        // in alle Texteinträge sollen bzw. dürfen jetzt nur Strings rein

                                        string tmpdshour;
                                        string tmpdsminutes;
                                        string tmpdsvalue;
                                        if (i < defaultlst[0].Count)
                                        {
                                            tmpdshour = defaultlst[0][i].Hour.ToString();
                                            tmpdsminutes = defaultlst[0][i].Minutes.ToString();
                                            tmpdsvalue = defaultlst[0][i].Value.ToString();
                                        }
                                        else
                                        {
                                            tmpdshour = "";
                                            tmpdsminutes = "";
                                            tmpdsvalue = "";
                                        }

                                        string tmpdehour;
                                        string tmpdeminutes;
                                        string tmpdevalue;
                                        if (i < defaultlst[1].Count)
                                        {
                                            tmpdehour = defaultlst[1][i].Hour.ToString();
                                            tmpdeminutes = defaultlst[1][i].Minutes.ToString();
                                            tmpdevalue = defaultlst[1][i].Value.ToString();
                                        }
                                        else
                                        {
                                            tmpdehour = "";
                                            tmpdeminutes = "";
                                            tmpdevalue = "";
                                        }

                                        string tmpfahour;
                                        string tmpfaminutes;
                                        string tmpfavalue;
                                        if (i < defaultlst[2].Count)
                                        {
                                            tmpfahour = defaultlst[2][i].Hour.ToString();
                                            tmpfaminutes = defaultlst[2][i].Minutes.ToString();
                                            tmpfavalue = defaultlst[2][i].Value.ToString();
                                        }
                                        else
                                        {
                                            tmpfahour = "";
                                            tmpfaminutes = "";
                                            tmpfavalue = "";
                                        }

                                        string tmpgahour;
                                        string tmpgaminutes;
                                        string tmpgavalue;
                                        if (i < defaultlst[3].Count)
                                        {
                                            tmpgahour = defaultlst[3][i].Hour.ToString();
                                            tmpgaminutes = defaultlst[3][i].Minutes.ToString();
                                            tmpgavalue = defaultlst[3][i].Value.ToString();
                                        }
                                        else
                                        {
                                            tmpgahour = "";
                                            tmpgaminutes = "";
                                            tmpgavalue = "";
                                        }
                                        string tmphahour;
                                        string tmphaminutes;
                                        string tmphavalue;
                                        if (i < defaultlst[4].Count)
                                        {
                                            tmphahour = defaultlst[4][i].Hour.ToString();
                                            tmphaminutes = defaultlst[4][i].Minutes.ToString();
                                            tmphavalue = defaultlst[4][i].Value.ToString();
                                        }
                                        else
                                        {
                                            tmphahour = "";
                                            tmphaminutes = "";
                                            tmphavalue = "";
                                        }
                                        // Every row but the last ends with a line break, so the
                                        // file has exactly maxLength data lines after the header.
                                        string zeilenumbruch = (i != maxLength - 1) ? "\n" : "";

                                        // The column order puts curves 1–4 first and curve 0 last,
                                        // which matches the order LoadData reads them in.
                                        string csvdata = tmpdehour +
                                            ";" + tmpdeminutes +
                                            ";" + tmpdevalue +
                                            ";" + tmpfahour +
                                            ";" + tmpfaminutes +
                                            ";" + tmpfavalue +
                                            ";" + tmpgahour +
                                            ";" + tmpgaminutes +
                                            ";" + tmpgavalue +
                                            ";" + tmphahour +
                                            ";" + tmphaminutes +
                                            ";" + tmphavalue +
                                            ";" + tmpdshour +
                                            ";" + tmpdsminutes +
                                            ";" + tmpdsvalue +
                                            ";" + zeilenumbruch;

                                        //Schreibe in Datei
                                        sw.Write(csvdata);
                                    }
                                    // The file is complete on disk only after Close flushes the
                                    // writer.
                                    sw.Close();
                                }
                                catch
                                {
                                    // Any failure while building or writing the rows shows
                                    // SaveToFileError on the active MetroWindow, if there is one.
                                    var rm = new ResourceManager("RECOVER.Languages.Language",
                                    System.Reflection.Assembly.GetExecutingAssembly());
                                    string title = rm.GetString("Error", TranslationSource.Instance.CurrentCulture);
                                    string message = rm.GetString("SaveToFileError", TranslationSource.Instance.CurrentCulture);
                                    Application.Current.Windows.OfType<MetroWindow>().FirstOrDefault(x => x.IsActive)?.ShowMessageAsync(title, message);
                                }
                            }
                        }
                    }
                }
            }
        }

        #region PageDayRoutine

        /// <summary>
        /// Command to change the displayed day routine page.
        /// </summary>
        public ICommand ChangeDayRoutinePageCommand
        {
            get
            {
                // Built once and then reused. CanExecute is true only for an
                // IPageDayRoutineViewModel parameter, so the cast in the execute delegate does not
                // see other types.
                if (_changeDayRoutinePageCommand == null)
                {
                    _changeDayRoutinePageCommand = new RelayCommand(
                        p => ChangeDayRoutineViewModel((IPageDayRoutineViewModel)p),
                        p => p is IPageDayRoutineViewModel);
                }

                return _changeDayRoutinePageCommand;
            }
        }

        /// <summary>
        /// Gets or sets the currently displayed day routine page view model.
        /// </summary>
        public IPageDayRoutineViewModel CurrentDayRoutineViewModel
        {
            get => _currentDayRoutinePageViewModel;
            set
            {
                // Assigning the same page object again raises no notification.
                if (_currentDayRoutinePageViewModel == value)
                    return;

                _currentDayRoutinePageViewModel = value;
                NotifyPropertyChanged("CurrentDayRoutineViewModel");
            }
        }

        /// <summary>
        /// Returns a List of available Day Routine Viewmodels
        /// </summary>
        public List<IPageDayRoutineViewModel> PageDayRoutineViewModels
        {
            get
            {
                // The constructor's first Add reaches this getter, so the list exists before Df is
                // added.
                if (_pageDayRoutineViewModels == null)
                    _pageDayRoutineViewModels = new List<IPageDayRoutineViewModel>();

                return _pageDayRoutineViewModels;
            }
        }

        /// <summary>
        /// Handler to Change the Page within the View
        /// </summary>
        /// <param name="viewModelDayRoutine"></param>
        private void ChangeDayRoutineViewModel(IPageDayRoutineViewModel viewModelDayRoutine)
        {
            // Unknown pages are appended after Df and Dn, so indexes 0 and 1, which CheckModus
            // relies on, do not move.
            if (!PageDayRoutineViewModels.Contains(viewModelDayRoutine))
                PageDayRoutineViewModels.Add(viewModelDayRoutine);

            // FirstOrDefault matches by reference, so it returns the very instance passed in,
            // which is now sure to be in the list.
            CurrentDayRoutineViewModel = PageDayRoutineViewModels.FirstOrDefault(vm => vm == viewModelDayRoutine);
        }

        #endregion PageDayRoutine

        #endregion *** Private Methods ***
    }
}
