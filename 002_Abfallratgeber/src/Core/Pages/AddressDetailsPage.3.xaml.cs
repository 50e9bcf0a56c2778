using Autofac;
using Abfallratgeber.Core.Pages.Base;
using Abfallratgeber.Interfaces.Managers;
using Abfallratgeber.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Abfallratgeber.Core.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddressDetailsPage : BasePage<AddressDetailsViewModel>
	{
		/// <summary>
		/// UWP variant of the page; the layout comes entirely from its XAML.
		/// </summary>
		public AddressDetailsPage ()
		{
			// Loads the compiled XAML; named elements are null until this runs.
			InitializeComponent ();
		}
	}
}
