/*
 * Gives place pages a map with one pin per place and a details panel. The constructor builds the
 * map and hides details when an info window closes. SetPlacePins routes each pin's tap to the
 * virtual OnPlacePinClicked, which shows details, so DetailsVisible stays true from a pin tap
 * until that info window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Abfallratgeber.Interfaces.Services;
using Abfallratgeber.Models;
using Abfallratgeber.Services;
using Abfallratgeber.UIComponents.Maps;
using Autofac;
using Xamarin.Forms.Maps;

namespace Abfallratgeber.ViewModels
{
    /// <summary>
    /// Base for the place pages: a map with one pin per place; a tapped pin shows that place's
    /// details until its info window closes.
    /// </summary>
    public class PlacesBaseViewModel : BaseViewModel
    {
        protected readonly IAnalyticsService _analyticsService;
        private string _pageTitle;
        private bool _detailsVisible;
        private bool _hasOpeningHours;

        public PlacesBaseViewModel(IGpsService gpsService)
        {
            // Resolved from the container rather than injected, so IoC.Container must be built and
            // hold an IAnalyticsService before any subclass is constructed; Autofac throws
            // otherwise.
            _analyticsService = IoC.Container.Resolve<IAnalyticsService>();
            // Read once, so a later change in GPS availability does not update the map.
            LocationMap = new CustomMap { IsShowingUser = gpsService.GpsLocationAvailable };
            LocationMap.InfoWindowClose += (sender, e) => DetailsVisible = false;
        }

        public CustomMap LocationMap { get; }

        public string PageTitle
        {
            get => _pageTitle;
            set { _pageTitle = value; OnPropertyChanged(nameof(PageTitle)); }
        }

        public bool DetailsVisible
        {
            get => _detailsVisible;
            set { _detailsVisible = value; OnPropertyChanged(nameof(DetailsVisible)); }
        }

        public bool HasOpeningHours
        {
            get => _hasOpeningHours;
            set { _hasOpeningHours = value; OnPropertyChanged(nameof(HasOpeningHours)); }
        }

        /// <summary>Puts one pin per place on the map and centres the map on them.</summary>
        protected void SetPlacePins(List<MapPin> places)
        {
            foreach (var place in places)
            {
                // Pins are only ever added here, never cleared, so a second call adds a second set
                // of pins.
                var pin = new Pin { Label = place.Label, Position = new Position(place.Latitude, place.Longitude), Type = PinType.Place };
                pin.MarkerClicked += (sender, e) => OnPlacePinClicked(sender, e);
                LocationMap.Pins.Add(pin);
            }

            // This guard is needed because Average throws on an empty list. The centre is the
            // plain mean: (50.0, 8.0) and (50.2, 8.4) give (50.1, 8.2), shown with a 5 km radius.
            if (places.Count > 0)
            {
                var center = new Position(places.Average(p => p.Latitude), places.Average(p => p.Longitude));
                LocationMap.MoveToRegion(MapSpan.FromCenterAndRadius(center, Distance.FromKilometers(5)));
            }
        }

        internal virtual void OnPlacePinClicked(object sender, EventArgs e)
        {
            DetailsVisible = true;
        }
    }
}
