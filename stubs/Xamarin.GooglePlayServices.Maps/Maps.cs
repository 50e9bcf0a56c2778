// Stand-in for the Xamarin.GooglePlayServices.Maps binding: MapView, GoogleMap with markers and info-window events.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Util;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class MapView : Android.Widget.FrameLayout
    {
        public MapView(Context context) : base(context) { }
        public MapView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>Stand-in: the map this view shows.</summary>
        public GoogleMap Map { get; } = new GoogleMap();

        public void GetMapAsync(IOnMapReadyCallback callback) => StandIn.Post(() => callback.OnMapReady(Map));
    }

    public class GoogleMap : Java.Lang.Object
    {
        private readonly List<Marker> _markers = new List<Marker>();

        public class InfoWindowClickEventArgs : EventArgs
        {
            public InfoWindowClickEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
        }

        public class InfoWindowCloseEventArgs : EventArgs
        {
            public InfoWindowCloseEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
        }

        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;
        public event EventHandler<InfoWindowCloseEventArgs> InfoWindowClose;

        /// <summary>
        /// The real GoogleMap exposes no list of its markers; here it lets tests read what
        /// AddMarker added, and Clear empties it.
        /// </summary>
        public IReadOnlyList<Marker> Markers => _markers;

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(options);
            _markers.Add(marker);
            return marker;
        }

        public void Clear() => _markers.Clear();

        /// <summary>Stand-in for a tap on a marker's info window.</summary>
        public void ClickInfoWindow(Marker marker) => InfoWindowClick?.Invoke(this, new InfoWindowClickEventArgs(marker));
        /// <summary>Stand-in for the info window being closed.</summary>
        public void CloseInfoWindow(Marker marker) => InfoWindowClose?.Invoke(this, new InfoWindowCloseEventArgs(marker));
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public string Snippet { get; private set; }
        public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { Snippet = snippet; return this; }
    }

    public class Marker : Java.Lang.Object
    {
        public Marker(MarkerOptions options) { Position = options.Position; Title = options.Title; Snippet = options.Snippet; }
        public LatLng Position { get; set; }
        public string Title { get; set; }
        public string Snippet { get; set; }
    }
}
