/*
 * Backs the top dock: the language picker, the logo and background image paths, and a command that
 * starts a process for a web address. The constructor builds the English and German entries, sets
 * the translation culture to English, and then selects the language saved in settings. The
 * SelectedLanguage setter applies that culture to TranslationSource and saves the language name
 * back to settings.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Globalization;
using RECOVER.Models;
using RECOVER.Infrastructure;

namespace RECOVER.ViewModels
{
    public sealed class TopDockViewModel : ViewModelBase
    {
        String _backgroundsourcepath;
        CultureInfo _cul1;
        CultureInfo _cul2;
        String _logosourcepath;
        ObservableCollection<AvailableLanguages> _languagelist = new ObservableCollection<AvailableLanguages>();
        AvailableLanguages _selectedlanguage;

        public TopDockViewModel()
        {
            // Languages are set up before the other properties, so the translation culture is
            // chosen first.
            this.InitializationLanguages();
            this.ClickUrl = new RelayCommand(param => this.OpenBrowserWebPage());
            this.LogoSourcePath = GlobalVars.ResourceSourcePath + "\\ZALBEDOR_Logo.png";
            this.BackGroundSourcePath = GlobalVars.ResourceSourcePath + "\\dock_background.jpg";
        }

        public String BackGroundSourcePath
        {
            get { return _backgroundsourcepath; }
            private set
            {
                _backgroundsourcepath = value;
                NotifyPropertyChanged("BackGroundSourcePath");
            }
        }

        public System.Windows.Input.ICommand ClickUrl { get; private set; }

        public ObservableCollection<AvailableLanguages> LanguageList
        {
            get { return _languagelist; }
            private set
            {
                _languagelist = value;
                NotifyPropertyChanged("LanguageList");
            }
        }

        private void InitializationLanguages()
        {
            _cul1 = CultureInfo.CreateSpecificCulture("en");
            _cul2 = CultureInfo.CreateSpecificCulture("de");

            // English is set first, so a culture is in place even if selecting the saved language
            // fails.
            TranslationSource.Instance.CurrentCulture = _cul1;

            LanguageList.Add(new AvailableLanguages() { LanguageName = "English", CultureInfo = _cul1, IconPath = GlobalVars.LanguageFlagIcon + "en.png" });
            LanguageList.Add(new AvailableLanguages() { LanguageName = "Deutsch", CultureInfo = _cul2, IconPath = GlobalVars.LanguageFlagIcon + "de.png" });
            try
            {
                // If no entry matches the saved name, FirstOrDefault returns null. The setter then
                // throws NullReferenceException on SelectedLanguage.CultureInfo, and the catch
                // falls back to the first entry, English.
                this.SelectedLanguage = LanguageList.FirstOrDefault(item => item.LanguageName == Properties.Settings.Default.LastLanguageUsed);
            }
            catch (Exception)
            {
                this.SelectedLanguage = LanguageList.FirstOrDefault();
            }
        }

        public string LogoSourcePath
        {
            get { return _logosourcepath; }
            private set
            {
                _logosourcepath = value;
                NotifyPropertyChanged("LogoSourcePath");
            }
        }

        private void OpenBrowserWebPage()
        {
            String url = "www.zalbedor.com";
            Process.Start(new ProcessStartInfo(url));
        }

        public AvailableLanguages SelectedLanguage
        {
            get { return _selectedlanguage; }
            set
            {
                // Every assignment, even of the same entry, applies the culture and calls
                // Settings.Save, writing the settings to disk.
                _selectedlanguage = value;
                NotifyPropertyChanged("SelectedLanguage");
                TranslationSource.Instance.CurrentCulture = SelectedLanguage.CultureInfo;
                Properties.Settings.Default["LastLanguageUsed"] = SelectedLanguage.LanguageName;
                Properties.Settings.Default.Save();
            }
        }
    }
}
