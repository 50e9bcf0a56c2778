using Abfallratgeber.Core.Pages.Base;
using Abfallratgeber.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Abfallratgeber.Core.Pages
{
    public partial class ServiceDetailPage : BasePage<GlossaryDetailPageViewModel>
    {
    }
}
