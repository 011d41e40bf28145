/*
 * Loads the city list from cities.csv once and offers its countries, the cities of the chosen
 * country and their coordinates, beside the season diagram and two switches. Choosing a country
 * picks its first city, and choosing a city copies that city's latitude and longitude, so the
 * three properties change in that order. The Default properties hold the place to return to.
 * SetLocation copies them into the selected ones, and the constructor ends by calling it. Turning
 * the mode on opens a confirmation dialog unless FileLoading is set.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CsvHelper;
using CsvHelper.Configuration;
using RECOVER.Infrastructure;
using RECOVER.Models;
using RECOVER.Views.ConfigurationWindowContent;

namespace RECOVER.ViewModels.ConfigurationWindowContent
{
    /// <summary>
    /// Earth seasons mode: the six season dates on the year diagram (UCData), the place they are
    /// meant for, chosen from the city list, and whether daylight saving is followed.
    /// </summary>
    public class EarthSeasonsSelectorViewModel : ViewModelBase, IPageViewModel
    {
        /// <summary>
        /// Every row of cities.csv in file order; the country list, the city list and both
        /// coordinate lookups read from it.
        /// </summary>
        private readonly List<CityItem> _cityItems;
        private bool _earthSeasonsEnabled;
        private bool _automaticDateEnabled = true;
        private string _selectedCoutry;
        private string _selectedCity;
        private double _latitudeCoordinate;
        private double _longitudeCoordinate;

        public EarthSeasonsSelectorViewModel()
        {
            // The file has no header row, so fields are mapped by CityItemMap, and invariant
            // culture makes coordinates parse with a decimal point whatever the user's locale.
            using (var reader = new StreamReader(GlobalVars.ResourceSourcePath + "\\cities.csv"))
            using (var csv = new CsvReader(reader, new CsvConfiguration(CultureInfo.InvariantCulture) { HasHeaderRecord = false }))
            {
                csv.Context.RegisterClassMap<CityItemMap>();
                _cityItems = csv.GetRecords<CityItem>().ToList();
            }
            // Countries are unique and sorted, so the default is the alphabetically first one. The
            // file must hold at least one row, since First throws on an empty sequence.
            Countries = _cityItems.Select(c => c.Country).Distinct().OrderBy(c => c).ToList();
            DefaultCountry = Countries.First();
            DefaultCity = _cityItems.First(c => c.Country == DefaultCountry).City;
            // The default coordinates come from the first row whose city name matches the default
            // city.
            var city = _cityItems.First(c => c.City == DefaultCity);
            DefaultLatitudeCoordinate = city.Latitude;
            DefaultLongitudeCoordinate = city.Longitude;
            SetLocation();
        }

        public EarthSeasonsSelector.DrViewModel UCData { get; } = new EarthSeasonsSelector.DrViewModel();

        /// <summary> Set while a file is applied: switching the mode on then asks nothing </summary>
        public bool FileLoading { get; set; }

        /// <summary> Switching the mode on asks first; a No keeps it off </summary>
        public bool EarthSeasonsEnabled
        {
            get { return _earthSeasonsEnabled; }
            set
            {
                // Only a change from off to on, while no file is being applied, shows the dialog.
                // Switching off, or setting on when it is already on, never asks.
                if (value && !_earthSeasonsEnabled && !FileLoading)
                {
                    var question = new EarthSeasonsSelectorOnViewModel();
                    new EarthSeasonsSelectorOnWindow { DataContext = question }.ShowDialog();
                    // A dialog closed without a result gives null, which counts as No and leaves
                    // the mode off.
                    value = question.DialogResult == true;
                }
                _earthSeasonsEnabled = value;
                NotifyPropertyChanged("EarthSeasonsEnabled");
            }
        }

        /// <summary> Follow daylight saving time </summary>
        public bool AutomaticDateEnabled
        {
            get { return _automaticDateEnabled; }
            set { _automaticDateEnabled = value; NotifyPropertyChanged("AutomaticDateEnabled"); }
        }

        public IEnumerable<string> Countries { get; }

        /// <summary>
        /// Rebuilt on every read from the current country; a null or unknown country gives an empty
        /// list.
        /// </summary>
        public IEnumerable<string> Cities => _cityItems.Where(c => c.Country == SelectedCoutry).Select(c => c.City).ToList();

        public string DefaultCountry { get; set; }
        public string DefaultCity { get; set; }
        public double DefaultLatitudeCoordinate { get; set; }
        public double DefaultLongitudeCoordinate { get; set; }

        public string SelectedCoutry
        {
            get { return _selectedCoutry; }
            set
            {
                _selectedCoutry = value;
                NotifyPropertyChanged("SelectedCoutry");
                // Cities is announced before a city is picked so the list already shows the new
                // country's cities. An empty list sets SelectedCity to null.
                NotifyPropertyChanged("Cities");
                SelectedCity = Cities.FirstOrDefault();
            }
        }

        /// <summary> Choosing a city takes its coordinates </summary>
        public string SelectedCity
        {
            get { return _selectedCity; }
            set
            {
                _selectedCity = value;
                NotifyPropertyChanged("SelectedCity");
                var city = _cityItems.FirstOrDefault(c => c.Country == SelectedCoutry && c.City == value);
                // A null city, or one not listed under the selected country, leaves the
                // coordinates as they were.
                if (city == null) return;
                LatitudeCoordinate = city.Latitude;
                LongitudeCoordinate = city.Longitude;
            }
        }

        public double LatitudeCoordinate
        {
            get { return _latitudeCoordinate; }
            set { _latitudeCoordinate = value; NotifyPropertyChanged("LatitudeCoordinate"); }
        }

        public double LongitudeCoordinate
        {
            get { return _longitudeCoordinate; }
            set { _longitudeCoordinate = value; NotifyPropertyChanged("LongitudeCoordinate"); }
        }

        /// <summary> Takes the default place and coordinates as the chosen ones </summary>
        public void SetLocation()
        {
            // Order matters here. Setting the country already picks its first city and that city's
            // coordinates, and then the default city replaces that choice. The default coordinates
            // are written last, so they win even when they differ from the city's own.
            SelectedCoutry = DefaultCountry;
            SelectedCity = DefaultCity;
            LatitudeCoordinate = DefaultLatitudeCoordinate;
            LongitudeCoordinate = DefaultLongitudeCoordinate;
        }
    }
}
