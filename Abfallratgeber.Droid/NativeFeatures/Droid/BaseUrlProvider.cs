/*
 * Returns the base URL of the app's bundled Android assets folder.
 */
using Abfallratgeber.Interfaces.Services;

namespace NativeFeatures.Droid
{
	public class BaseUrlProvider : IBaseUrl
	{
		public string Get()
		{
			return "file:///android_asset/";
		}
	}
}
