/*
 * Tests shared helpers: the phonetic-code string extension, the Executer debouncer timing, and the
 * replaceable shared typeface cache.
 */
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using de.galmenex.service;
using de.galmenex.services;
using XLabs.Forms.Extensions;
using Xunit;

namespace Abfallratgeber.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void NamesThatSoundAlikeGetOnePhoneticCode()
        {
            Assert.Equal("Meyer".ToPhoneticCode(), "Maier".ToPhoneticCode());
            Assert.Equal("Mayer".ToPhoneticCode(), "Meier".ToPhoneticCode());
            Assert.NotEqual("Meyer".ToPhoneticCode(), "Müller".ToPhoneticCode());
            // A null string gives an empty code instead of throwing.
            Assert.Equal(string.Empty, ((string)null).ToPhoneticCode());
        }

        [Fact]
        public void WordsGetTheirCologneCodeWithRepeatsMergedAndInnerZerosDropped()
        {
            // Worked trace for "Wikipedia": the letters code to 3,0,4,0,1,0,2,0,0. Zeros after the
            // first digit are dropped, giving 3412.
            Assert.Equal("3412", "Wikipedia".ToPhoneticCode());
            Assert.Equal("17863", "Breschnew".ToPhoneticCode());
            Assert.Equal("65752682", "Müller-Lüdenscheidt".ToPhoneticCode());
            Assert.Equal("67828", "Mercedes".ToPhoneticCode());
            // "ß" and "ss" must give the same code.
            Assert.Equal(("8278", "8278"), ("Straße".ToPhoneticCode(), "Strasse".ToPhoneticCode()));
        }

        [Fact]
        public async Task DebouncerRunsOnlyTheLatestActionOnceTheDelayPasses()
        {
            var executer = new Executer();
            int first = 0, latest = 0;
            // The second call comes 100 ms later, inside the 1000 ms delay, so it replaces the
            // first action. Waiting 2500 ms leaves time for the latest action to run once while
            // the first never runs.
            executer.Debouncer(1000, () => Interlocked.Increment(ref first));
            await Task.Delay(100);
            executer.Debouncer(1000, () => Interlocked.Increment(ref latest));
            Assert.Equal(0, latest);
            await Task.Delay(2500);
            Assert.Equal((0, 1), (first, latest));
        }

        [Fact]
        public void SharedTypefaceCacheKeepsTypefacesUntilItIsReplaced()
        {
            var typeface = Typeface.Default;
            var cache = TypefaceCache.SharedCache;
            cache.StoreTypeface("SourceSansPro-Bold.ttf", typeface);
            Assert.Same(typeface, TypefaceCache.SharedCache.RetrieveTypeface("SourceSansPro-Bold.ttf"));

            // Setting SharedCache to null empties the old cache instance, and the next read
            // returns a different instance.
            TypefaceCache.SharedCache = null;
            Assert.Null(cache.RetrieveTypeface("SourceSansPro-Bold.ttf"));
            Assert.NotSame(cache, TypefaceCache.SharedCache);
        }
    }
}
