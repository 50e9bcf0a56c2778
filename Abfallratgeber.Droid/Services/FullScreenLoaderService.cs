/*
 * Implements IFullScreenLoaderService on Android, with Show and Hide doing nothing.
 */
using Abfallratgeber.Services;

namespace Abfallratgeber.Droid.Services
{
    public class FullScreenLoaderService : IFullScreenLoaderService
    {
        public void Show(string message = null) { }
        public void Hide() { }
    }
}
