/*
 * Base for pages whose view model of type T is resolved from the IoC container and set as the
 * binding context; the page then forwards its attach, appear and disappear notifications to that
 * view model.
 */
using Abfallratgeber.ViewModels;
using Autofac;
using Xamarin.Forms;

namespace Abfallratgeber.Core.Pages.Base
{
    public class BasePage<T> : ContentPage where T : BaseViewModel
    {
	    #region Implementation

	    protected T ViewModel { get; }

	    #endregion

        public BasePage()
        {
	        try
	        {
		        ViewModel = IoC.Container.Resolve<T>();
		        BindingContext = ViewModel;
	        }
	        catch (System.Exception)
	        {
		        throw;
	        }

			ViewModel.OnViewModelAttachedAsync();
        }

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Attaching on each appearance pairs with detaching on each disappearance, so a page
			// shown again attaches its events again.
			ViewModel.AttachEvents();
			ViewModel.OnViewShownAsync();

		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			
			ViewModel.DetachEvents();
		}
	}
}
