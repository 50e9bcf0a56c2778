/*
 * Android map renderer that passes Google Maps info window events on to the shared CustomMap
 * element. When a new element arrives, it keeps a typed reference and requests the native map
 * asynchronously. Once the map is ready, the click and close handlers are attached. Each handler
 * turns the marker's title and position into MapEventArgs and calls the matching method on the
 * element.
 */
using Abfallratgeber.Models;
using Android.Content;
using Android.Gms.Maps;
using Android.Widget;
using NativeFeatures.Droid.Renderer;
using System;
using Xamarin.Forms.Maps.Android;
using Xamarin.Forms.Platform.Android;
using FormsMap = Xamarin.Forms.Maps.Map;
using CustomMap = Abfallratgeber.UIComponents.Maps.CustomMap;

[assembly: global::Xamarin.Forms.ExportRenderer(typeof(global::Abfallratgeber.UIComponents.Maps.CustomMap), typeof(global::NativeFeatures.Droid.Renderer.CustomMapRenderer))]

namespace NativeFeatures.Droid.Renderer
{
    public class CustomMapRenderer : MapRenderer
    {
        private CustomMap _formsMap;

        public CustomMapRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<FormsMap> e)
        {
            base.OnElementChanged(e);
            // The handlers are removed from NativeMap when the element is replaced, so the
            // previous element no longer gets its events.
            if (e.OldElement != null)
            {
                NativeMap.InfoWindowClick -= OnInfoWindowClick;
                NativeMap.InfoWindowClose -= OnInfoWindowClose;
            }

            if (e.NewElement != null)
            {
                // The cast throws if the element is a plain map rather than a CustomMap.
                _formsMap = (CustomMap)e.NewElement;
                // GetMapAsync calls back into OnMapReady on this renderer, which is where the
                // handlers get attached.
                Control.GetMapAsync(this);
            }
        }

        protected override void OnMapReady(GoogleMap map)
        {
            // Exceptions from the base setup are caught here, so the handlers below are attached
            // in either case.
            try
            {
                base.OnMapReady(map);
            }
            catch (Exception)
            {
            }
            NativeMap.InfoWindowClick += OnInfoWindowClick;
            NativeMap.InfoWindowClose += OnInfoWindowClose;
        }

        private void OnInfoWindowClose(object sender, GoogleMap.InfoWindowCloseEventArgs e)
        {
            // The args stay null when the event or its marker is missing, and the element is still
            // notified.
            MapEventArgs args = null;
            if (e != null && e.Marker != null)
            {
                args = new MapEventArgs()
                {
                    Label = e.Marker.Title,
                    Latitude = e.Marker.Position.Latitude,
                    Longitude = e.Marker.Position.Longitude
                };
            }
            _formsMap.OnInfoWindowClose(args);
        }

        /// <summary>
        /// A click on the info window is reported to the element as an open, through
        /// OnInfoWindowOpen.
        /// </summary>
        private void OnInfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
        {
            MapEventArgs args = null;
            if (e != null && e.Marker != null)
            {
                args = new MapEventArgs()
                {
                    Label = e.Marker.Title,
                    Latitude = e.Marker.Position.Latitude,
                    Longitude = e.Marker.Position.Longitude
                };
            }
            _formsMap.OnInfoWindowOpen(args);
        }
    }
}
