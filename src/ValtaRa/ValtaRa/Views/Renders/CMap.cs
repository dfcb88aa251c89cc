using System.Collections.ObjectModel;
using Xamarin.Forms.Maps;

namespace ValtaRa.Views.Renders
{
    /// <summary>
    /// The city-guide map; CustomPins carries each pin's place details for the platform renderer.
    /// </summary>
    public class CMap : Map
    {
        ObservableCollection<CustomPin> _customPins;

        public ObservableCollection<CustomPin> CustomPins
        {
            get => _customPins;
            set
            {
                _customPins = value;
                OnPropertyChanged();
            }
        }
    }
}
