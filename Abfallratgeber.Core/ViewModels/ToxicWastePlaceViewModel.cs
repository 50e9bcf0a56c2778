/*
 * Shows collection points for toxic waste as map pins and exposes the one whose pin was tapped.
 * LoadPlaces, started from the constructor without awaiting, keeps all entries in _list and builds
 * one pin per entry labelled with its Place value. A pin click looks that label up again in _list
 * and publishes the match as SelectedCollectionPlace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Abfallratgeber.Interfaces;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Abfallratgeber.ViewModels
{
    public class ToxicWastePlaceViewModel : PlacesBaseViewModel
    {
        private readonly IToxicWasteCollectionRepository _repository;
        private List<Abfallratgeber.Models.ToxicWaste> _list;

        public ToxicWastePlaceViewModel(IToxicWasteCollectionRepository repository, Services.IGpsService gpsService) : base(gpsService)
        {
            _repository = repository;
            PageTitle = "Schadstoffsammlung";

            _analyticsService.LogEvent("ToxicWastePlaceViewModel",
                new Dictionary<string, string>  { { "ToxicWastePlaceViewModel", PageTitle} });

            LoadPlaces();
        }

        private async void LoadPlaces()
        {
            // The cast requires GetAllAsync to return a List of ToxicWaste. Any other IList type
            // throws InvalidCastException.
            _list = (List<Abfallratgeber.Models.ToxicWaste>)await _repository.GetAllAsync();

            var list = _list
                    .Select(
                        item => new MapPin
                        {
                            Label = item.Place,
                            Latitude = item.Latitude,
                            Longitude = item.Longitude
                        })
                    .ToList();

            SetPlacePins(list);
        }

        public Abfallratgeber.Models.ToxicWaste SelectedCollectionPlace { get; set; }

        internal override void OnPlacePinClicked(object sender, EventArgs e)
        {
            _analyticsService.LogEvent("ToxicWastePlaceViewModel",
                new Dictionary<string, string>  { { "OnPlacePinClicked", "Pin angeklickt" } });

            base.OnPlacePinClicked(sender, e);

            var selectedPin = sender as Pin;
            // The lookup is by Place text, so entries that share a Place all resolve to the first
            // one in _list.
            SelectedCollectionPlace = GetSelectedCollectionPlace(selectedPin.Label);

            // SelectedCollectionPlace is an auto-property, so its change is announced here.
            OnPropertyChanged(nameof(SelectedCollectionPlace));
        }

        private Abfallratgeber.Models.ToxicWaste GetSelectedCollectionPlace(string label)
        {
            return _list.Find(item => item.Place == label);
        }
    }
}
