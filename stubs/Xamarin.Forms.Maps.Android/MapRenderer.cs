// Stand-in for the Xamarin.Forms.Maps.Android assembly: FormsMaps.Init, and MapRenderer, which shows a Forms Map in a
// MapView and, once the GoogleMap is ready, keeps one marker per pin.
using System.Collections.Specialized;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace Xamarin
{
    public static class FormsMaps
    {
        /// <summary>
        /// Does nothing; the library's Init also initializes the Google Maps services.
        /// </summary>
        public static void Init(Context activity, Bundle bundle) { }
    }
}

namespace Xamarin.Forms.Maps.Android
{
    public class MapRenderer : ViewRenderer<Map, MapView>, IOnMapReadyCallback
    {
        public MapRenderer(Context context) : base(context) { }

        protected GoogleMap NativeMap { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<Map> e)
        {
            base.OnElementChanged(e);
            // Never asks the MapView for its map, as the library's renderer does, so markers
            // appear only after OnMapReady is called.
            if (Control == null) SetNativeControl(new MapView(Context));
            if (e.OldElement != null) e.OldElement.Pins.CollectionChanged -= OnPinsChanged;
            if (e.NewElement != null) e.NewElement.Pins.CollectionChanged += OnPinsChanged;
        }

        void IOnMapReadyCallback.OnMapReady(GoogleMap map)
        {
            NativeMap = map;
            OnMapReady(map);
        }

        protected virtual void OnMapReady(GoogleMap map) => AddMarkers();

        void OnPinsChanged(object sender, NotifyCollectionChangedEventArgs e) => AddMarkers();

        void AddMarkers()
        {
            if (NativeMap == null || Element == null) return;
            NativeMap.Clear();
            foreach (var pin in Element.Pins)
                NativeMap.AddMarker(new MarkerOptions().SetPosition(new LatLng(pin.Position.Latitude, pin.Position.Longitude)).SetTitle(pin.Label).SetSnippet(pin.Address));
        }
    }
}
