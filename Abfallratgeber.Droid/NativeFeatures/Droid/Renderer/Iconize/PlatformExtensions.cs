/*
 * Turns an icon module into the Android Typeface built from its font asset, caching the result by
 * the module's runtime type so later calls for that type skip reading the asset; the context from
 * the first call for a type supplies the assets.
 */
using Android.Content;
using Android.Graphics;
using Plugin.Iconize;
using System;
using System.Collections.Generic;

namespace NativeFeatures.Droid.Renderer.Iconize
{
    public static class PlatformExtensions
    {
        private static readonly Dictionary<Type, Typeface> _fontCache = new Dictionary<Type, Typeface>();

        public static Typeface ToTypeface(this IIconModule module, Context context)
        {
            Type moduleType = module.GetType();
            if (!_fontCache.ContainsKey(moduleType))
            {
                _fontCache.Add(moduleType, Typeface.CreateFromAsset(context.Assets, module.FontPath));
            }

            return _fontCache[moduleType];
        }
    }
}
