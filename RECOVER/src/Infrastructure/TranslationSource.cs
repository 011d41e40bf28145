using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace RECOVER.Infrastructure
{
    /// <summary> The culture the texts are shown in; views bind its indexer to a Language.resx key </summary>
    public class TranslationSource : INotifyPropertyChanged
    {
        private readonly ResourceManager _resourceManager =
            new ResourceManager("RECOVER.Languages.Language", typeof(TranslationSource).Assembly);
        private CultureInfo _currentCulture;

        public static TranslationSource Instance { get; } = new TranslationSource();

        public string this[string key] => _resourceManager.GetString(key, _currentCulture);

        public CultureInfo CurrentCulture
        {
            get { return _currentCulture; }
            set
            {
                if (Equals(_currentCulture, value)) return;
                _currentCulture = value;
                // An empty name refreshes every binding to the indexer.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
