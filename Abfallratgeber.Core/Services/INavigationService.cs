/*
 * Contract for navigating to a NavigationPage target by push, as new root or through
 * OpenMenuAsync, and for going back.
 */
using System.Threading.Tasks;
using Abfallratgeber.Models;

namespace Abfallratgeber.Services
{
	public interface INavigationService
	{
		Task PushAsync(NavigationPage page);
		Task PushAsRootAsync(NavigationPage page);
		Task OpenMenuAsync(NavigationPage page);
		Task NavigateBack();
    }
}
