using Abfallratgeber.Core.Pages.Base;
using Abfallratgeber.Interfaces;
using Abfallratgeber.ViewModels;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Abfallratgeber.Core.Pages
{
    public partial class ServiceDetailPage : BasePage<GlossaryDetailPageViewModel>
    {
    }
}
