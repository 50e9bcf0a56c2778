/*
 * Loads all waste ABC entries when attached, builds the grouped list once and announces it.
 * Selecting an entry stores it in the app state and pushes the ServiceDetails page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Managers;
using Abfallratgeber.Models;
using Abfallratgeber.Services;

namespace Abfallratgeber.ViewModels
{
    /// <summary>The waste ABC, grouped by initial; an entry opens its details.</summary>
    public class GlossaryListPageViewModel : BaseViewModel
    {
        public IWasteAbcRepository WasteAbcRepository { get; set; }
        public IAppStateManager AppStateManager { get; set; }
        public INavigationService NavigationService { get; set; }

        public List<Grouping<string, WasteAbc>> WasteTypes { get; private set; }

        public override async Task OnViewModelAttachedAsync()
        {
            await base.OnViewModelAttachedAsync();
            // Entries with a blank Topic are dropped. Sorting by Topic before GroupBy keeps each
            // group's items in topic order, and the groups follow the order in which their
            // initials first appear. Example: topics "Akku", "Batterie", "Altöl" sort to "Akku",
            // "Altöl", "Batterie", giving an "A" group before a "B" group when Initial follows
            // Topic.
            WasteTypes = (await WasteAbcRepository.GetAllAsync())
                .Where(item => !string.IsNullOrWhiteSpace(item.Topic))
                .OrderBy(item => item.Topic)
                .GroupBy(item => item.Initial)
                .Select(group => new Grouping<string, WasteAbc>(group.Key, group))
                .ToList();
            OnPropertyChanged(nameof(WasteTypes));
        }

        public async void SelectWasteType(WasteAbc item)
        {
            // The detail view model reads SelectedWasteAbc in its constructor, so it must be set
            // before the push.
            AppStateManager.SelectedWasteAbc = item;
            await NavigationService.PushAsync(NavigationPage.ServiceDetails);
        }
    }
}
