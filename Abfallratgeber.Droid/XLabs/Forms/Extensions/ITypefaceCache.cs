/*
 * Contract for storing, removing and looking up Android typefaces by string key.
 */
using Android.Graphics;

namespace XLabs.Forms.Extensions
{
	public interface ITypefaceCache
	{
		void StoreTypeface(string key, Typeface typeface);
		void RemoveTypeface(string key);
		Typeface RetrieveTypeface(string key);
	}
}
