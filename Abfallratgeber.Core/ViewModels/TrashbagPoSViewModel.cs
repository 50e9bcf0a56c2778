/*
 * Shows sales points for residual-waste bags as map pins and, for a tapped pin, the shop and its
 * opening times. The constructor calls LoadPlaces without awaiting it. LoadPlaces fills _list and
 * hands one pin per shop, labelled with its Name, to the inherited SetPlacePins. A pin click finds
 * the shop by that label, builds a schedule with headings Montag to Freitag from the non-empty
 * Open_ fields, and raises change notifications for the selection and the schedule.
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
    public class TrashbagPoSViewModel : PlacesBaseViewModel
    {
        private readonly ITrashbagPoSRepository _repository;

        /// <summary>
        /// Source for pin lookups. It is null until LoadPlaces has finished.
        /// </summary>
        private List<Abfallratgeber.Models.TrashbagPoS> _list;

        public TrashbagPoSViewModel(ITrashbagPoSRepository repository, Services.IGpsService gpsService) : base(gpsService)
        {
            _repository = repository;
            PageTitle = "Verkaufsstellen Restabfallsäcke";

            _analyticsService.LogEvent( "TrashbagPoSViewModel",
                new Dictionary<string, string>  { { "TrashbagPoSViewModel", PageTitle} });

            LoadPlaces();
        }

        private async void LoadPlaces()
        {
            // The cast requires GetAllAsync to return a List of TrashbagPoS. Any other IList type
            // throws InvalidCastException.
            _list = (List<Abfallratgeber.Models.TrashbagPoS>)await _repository.GetAllAsync();

            var list = _list.Select(
                        item => new MapPin
                        {
                            Label = item.Name,
                            Latitude = item.Latitude,
                            Longitude = item.Longitude
                        })
                    .ToList();

            SetPlacePins(list);
        }

        public Abfallratgeber.Models.TrashbagPoS SelectedPoS { get; set; }
        public List<OpeningHours> OpeningSchedule { get; set; }

        internal override void OnPlacePinClicked(object sender, EventArgs e)
        {
            _analyticsService.LogEvent("TrashbagPoSViewModel",
                new Dictionary<string, string>  { { "OnPlacePinClicked", "Pin angeklickt" } });

            base.OnPlacePinClicked(sender, e);

            var selectedPin = sender as Pin;

            // Shops that share a Name resolve to the first one in _list.
            SelectedPoS = GetSelectedPoS(selectedPin.Label);
            OpeningSchedule = GetOpeningSchedule(SelectedPoS);

            // Example: with only Open_MO and Open_FR filled, the schedule has two rows and
            // HasOpeningHours is true.
            HasOpeningHours = OpeningSchedule.Count > 0;

            OnPropertyChanged(nameof(SelectedPoS));
            OnPropertyChanged(nameof(OpeningSchedule));
        }

        private Abfallratgeber.Models.TrashbagPoS GetSelectedPoS(string label)
        {
            return _list.Find(item => item.Name == label);
        }

        private List<OpeningHours> GetOpeningSchedule(Abfallratgeber.Models.TrashbagPoS pointOfSale)
        {
            var list = new List<OpeningHours>();

            // Five fields are read here, with no Samstag entry. The order of these calls is the
            // display order.
            AddScheduleItem("Montag", pointOfSale.Open_MO, list);
            AddScheduleItem("Dienstag", pointOfSale.Open_TU, list);
            AddScheduleItem("Mittwoch", pointOfSale.Open_WE, list);
            AddScheduleItem("Donnerstag", pointOfSale.Open_TH, list);
            AddScheduleItem("Freitag", pointOfSale.Open_FR, list);

            return list;
        }

        private static void AddScheduleItem(string heading, string openingText, List<OpeningHours> list)
        {
            // Null or empty text skips the day; no blank row is added.
            if (!string.IsNullOrEmpty(openingText))
            {
                list.Add(new OpeningHours { Heading = heading, Text = openingText });
            }
        }

        /// <summary>
        /// A nested type separate from RecyclingYardsViewModel.OpeningHours, with the same shape.
        /// </summary>
        public class OpeningHours
        {
            public string Heading { get; set; }
            public string Text { get; set; }
        }
    }
}
