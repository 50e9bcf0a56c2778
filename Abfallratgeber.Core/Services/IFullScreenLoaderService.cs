/*
 * Contract for showing a full-screen loading indicator with an optional message, then hiding it.
 */
namespace Abfallratgeber.Services
{
	public interface IFullScreenLoaderService
	{
		void Show(string message = null);
		void Hide();
	}
}
