/*
 * Declares the delegate type for a callback that receives a DayDescriptor.
 */
using Abfallratgeber.UIComponents.Calendar;

namespace NativeFeatures.Droid.Renderer
{
    public static class Handlers
    {
        public delegate void ClickHandler(DayDescriptor dayCell);
    }
}
