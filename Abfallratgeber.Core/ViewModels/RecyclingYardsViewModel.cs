/*
 * Shows recycling yards as map pins and, when a pin is tapped, the matching yard and its opening
 * times. The constructor starts LoadPlaces without awaiting it. LoadPlaces stores all yards in
 * _list and passes one pin per yard, labelled with its Yard value, to the inherited SetPlacePins.
 * A pin click maps the label back to a yard in _list, builds the schedule list and raises change
 * notifications so the view refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Abfallratgeber.Interfaces;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using Abfallratgeber.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Abfallratgeber.ViewModels
{
    public class RecyclingYardsViewModel : PlacesBaseViewModel
    {
        private readonly IRecyclingYardRepository _repository;
        
        /// <summary>
        /// Filled by LoadPlaces and null until then. Pin lookups search it, so it must hold the
        /// yards the pins were built from.
        /// </summary>
        private List<RecyclingYard> _list;

        public RecyclingYardsViewModel(IRecyclingYardRepository recyclingYardRepository, IGpsService gpsService) : base(gpsService)
        {
            _repository = recyclingYardRepository;
            PageTitle = "Recyclinghöfe";

            _analyticsService.LogEvent( "RecyclingYardsViewModel",
                new Dictionary<string, string>  { { "RecyclingYardsViewModel", PageTitle} });

            LoadPlaces();
        }

        private async void LoadPlaces()
        {
            // The cast requires GetAllAsync to hand back a List<RecyclingYard>. Any other IList
            // type throws InvalidCastException here.
            _list = (List<RecyclingYard>)await _repository.GetAllAsync();

            var list = _list.Select(
                        item => new MapPin
                        {
                            Label = item.Yard,
                            Latitude = item.Latitude,
                            Longitude = item.Longitude
                        })
                    .ToList();

            SetPlacePins(list);
        }

        public RecyclingYard SelectedYard { get; set; }
        public List<OpeningHours> OpeningSchedule { get; set; }

        internal override void OnPlacePinClicked(object sender, EventArgs e)
        {
            _analyticsService.LogEvent("RecyclingYardsViewModel",
                new Dictionary<string, string>  { { "OnPlacePinClicked", "Pin angeklickt" } });

            base.OnPlacePinClicked(sender, e);

            var selectedPin = sender as Pin;
            
            // Pins are labelled with Yard, so the label leads back to the yard. If two yards share
            // a Yard value, Find returns the first one.
            SelectedYard = GetSelectedYard(selectedPin.Label);
            OpeningSchedule = GetOpeningSchedule(SelectedYard);

            // Example: a yard with only Open_SA filled gives one entry, so HasOpeningHours is
            // true. A yard with all fields empty gives false.
            HasOpeningHours = OpeningSchedule.Count > 0;

            // SelectedYard and OpeningSchedule are auto-properties that raise no event themselves,
            // so both notifications are raised here after both values are set.
            OnPropertyChanged(nameof(SelectedYard));
            OnPropertyChanged(nameof(OpeningSchedule));
        }

        private RecyclingYard GetSelectedYard(string label)
        {
            return _list.Find(item => item.Yard == label);
        }

        private List<OpeningHours> GetOpeningSchedule(RecyclingYard yard)
        {
            var list = new List<OpeningHours>();

            // The order of these calls is the display order. Open_MO through Open_SA are paired
            // with the headings Montag through Samstag.
            AddScheduleItem("Montag", yard.Open_MO, list);
            AddScheduleItem("Dienstag", yard.Open_TU, list);
            AddScheduleItem("Mittwoch", yard.Open_WE, list);
            AddScheduleItem("Donnerstag", yard.Open_TH, list);
            AddScheduleItem("Freitag", yard.Open_FR, list);
            AddScheduleItem("Samstag", yard.Open_SA, list);

            return list;
        }

        private static void AddScheduleItem(string heading, string openingText, List<OpeningHours> list)
        {
            // Null or empty text skips the day entirely; no blank row is added.
            if (!string.IsNullOrEmpty(openingText))
            {
                list.Add(new OpeningHours { Heading = heading, Text = openingText });
            }
        }

        public class OpeningHours
        {
            public string Heading { get; set; }
            public string Text { get; set; }
        }
    }
}
