namespace XLabs.Forms.Extensions
{
	public static class TypefaceCache
	{
		private static ITypefaceCache sharedCache;

		/// <summary>
		/// Gets or sets the shared <see cref="ITypefaceCache"/> instance (never <c>null</c>).
		/// </summary>
		/// <value>The shared typeface font cache instance.</value>
		public static ITypefaceCache SharedCache
		{
			get
			{
				// Created lazily, so the getter never returns null.
				if (sharedCache == null) {
					sharedCache = new DefaultTypefaceCache();
				}
				return sharedCache;
			}
			set
			{
				// Only the default cache is purged when replaced; a custom cache is left as is.
				// Setting null makes the next get create a fresh default.
				if (sharedCache != null && sharedCache.GetType() == typeof(DefaultTypefaceCache)) {
					((DefaultTypefaceCache)sharedCache).PurgeCache();
				}
				sharedCache = value;
			}
		}
	}
}
