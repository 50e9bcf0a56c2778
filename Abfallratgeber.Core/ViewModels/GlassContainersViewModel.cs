/*
 * Shows the glass containers. It passes its page title, an HTML file name and the repository's
 * pending query for all glass containers to PlacesWebBaseViewModel.
 */
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Services;

namespace Abfallratgeber.ViewModels
{
    public class GlassContainersViewModel : PlacesWebBaseViewModel
    {
        public GlassContainersViewModel(IDepositContainerRepository repository, IGpsService gpsService) : base(gpsService)
        {
            PageTitle = "Glascontainer";
            ShowContainers("glasscontainer.html", repository.GetAllGlassAsync());
        }
    }
}
