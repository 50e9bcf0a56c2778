// Stand-in for the Xamarin.Forms.Maps library (no map to draw headless): a Map keeps its pins and
// the region it was moved to; a pin raises its click events when the platform reports a tap.
using System;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// Keeps values as given; the library clamps latitude to -90..90 and longitude to -180..180.
    /// </summary>
    public readonly record struct Position(double Latitude, double Longitude);

    public readonly record struct Distance(double Meters)
    {
        public static Distance FromMeters(double meters) => new Distance(meters);
        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
    }

    public sealed class MapSpan
    {
        const double MetersPerDegree = 111320;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var degrees = 2 * radius.Meters / MetersPerDegree;
            return new MapSpan(center, degrees, degrees / Math.Max(Math.Cos(center.Latitude * Math.PI / 180), 0.01));
        }
    }

    public enum MapType { Street, Satellite, Hybrid }

    public enum PinType { Generic, Place, SavedPin, SearchResult }

    public class PinClickedEventArgs : EventArgs
    {
        public bool HideInfoWindow { get; set; }
    }

    public class Pin : Element
    {
        string _label, _address;
        Position _position;
        PinType _type;

        public string Label { get => _label; set { _label = value; OnPropertyChanged(); } }
        public string Address { get => _address; set { _address = value; OnPropertyChanged(); } }
        public Position Position { get => _position; set { _position = value; OnPropertyChanged(); } }
        public PinType Type { get => _type; set { _type = value; OnPropertyChanged(); } }

        public event EventHandler Clicked;
        public event EventHandler<PinClickedEventArgs> MarkerClicked;

        /// <summary>What the platform calls when the pin's marker is tapped; true: hide the info window.</summary>
        public bool SendMarkerClick()
        {
            var args = new PinClickedEventArgs();
            MarkerClicked?.Invoke(this, args);
            Clicked?.Invoke(this, EventArgs.Empty);
            return args.HideInfoWindow;
        }
    }

    public class Map : View
    {
        public static readonly BindableProperty MapTypeProperty = BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);
        public static readonly BindableProperty IsShowingUserProperty = BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);

        public Map() { }

        public Map(MapSpan region) { MoveToRegion(region); }

        public MapType MapType { get => (MapType)GetValue(MapTypeProperty); set => SetValue(MapTypeProperty, value); }
        public bool IsShowingUser { get => (bool)GetValue(IsShowingUserProperty); set => SetValue(IsShowingUserProperty, value); }

        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();

        /// <summary>The region shown: the one last moved to.</summary>
        public MapSpan VisibleRegion { get; private set; }

        /// <summary>
        /// Sets VisibleRegion at once; in the library the platform renderer sets it only after the
        /// map has moved.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));
            OnPropertyChanged(nameof(VisibleRegion));
        }
    }
}
