/*
 * Shows the clothes containers. It passes its page title, an HTML file name and the repository's
 * pending query for all clothes containers to PlacesWebBaseViewModel.
 */
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Services;

namespace Abfallratgeber.ViewModels
{
    public class ClothesContainersViewModel : PlacesWebBaseViewModel
    {
        public ClothesContainersViewModel(IDepositContainerRepository repository, IGpsService gpsService) : base(gpsService)
        {
            PageTitle = "Altkleidercontainer";
            ShowContainers("clothescontainer.html", repository.GetAllClothesAsync());
        }
    }
}
