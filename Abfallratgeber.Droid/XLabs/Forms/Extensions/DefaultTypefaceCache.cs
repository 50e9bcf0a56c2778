using System.Collections.Generic;
using Android.Graphics;

namespace XLabs.Forms.Extensions
{
	/// <summary>
	/// The cache TypefaceCache uses unless another is set: typefaces in memory by key.
	/// </summary>
	public class DefaultTypefaceCache : ITypefaceCache
	{
		private readonly Dictionary<string, Typeface> _typefaces = new Dictionary<string, Typeface>();

		/// <summary>
		/// A key stored again replaces its typeface.
		/// </summary>
		public void StoreTypeface(string key, Typeface typeface)
		{
			_typefaces[key] = typeface;
		}

		public void RemoveTypeface(string key)
		{
			_typefaces.Remove(key);
		}

		/// <summary>
		/// Null when the key is not stored.
		/// </summary>
		public Typeface RetrieveTypeface(string key)
		{
			Typeface typeface;
			return _typefaces.TryGetValue(key, out typeface) ? typeface : null;
		}

		public void PurgeCache()
		{
			_typefaces.Clear();
		}
	}
}
