/*
 * Describes one entry of the language picker: a culture, a display name and a flag icon path. Each
 * property raises a change notification only when the new value differs from the stored one.
 */
using System.Globalization;

namespace RECOVER.ViewModels
{
    public class AvailableLanguages : ViewModelBase
    {
        CultureInfo _cultureinfo;
        string _iconpath;
        string _languagename;

        public CultureInfo CultureInfo
        {
            get { return _cultureinfo; }
            set
            {
                // The static Equals handles null on either side and compares cultures by value, so
                // assigning an equal culture raises no notification.
                if (!Equals(_cultureinfo, value))
                {
                    _cultureinfo = value;
                    NotifyPropertyChanged("CultureInfo");
                }
            }
        }

        public string IconPath
        {
            get { return _iconpath; }
            set
            {
                // Strings compare by content here, so setting the same text again is ignored.
                if (_iconpath != value)
                {
                    _iconpath = value;
                    NotifyPropertyChanged("IconPath");
                }
            }
        }

        public string LanguageName
        {
            get { return _languagename; }
            set
            {
                if (_languagename != value)
                {
                    _languagename = value;
                    NotifyPropertyChanged("LanguageName");
                }
            }
        }
    }
}
