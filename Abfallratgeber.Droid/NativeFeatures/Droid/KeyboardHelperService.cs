/*
 * Hides the soft keyboard for the view holding focus in the activity given at construction, then
 * clears focus from the window. Nothing happens unless the context is an Activity and an
 * InputMethodManager is available. With no focused view it only logs a warning.
 */
using Abfallratgeber.Interfaces.Services;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views.InputMethods;

namespace NativeFeatures.Droid
{
    public class KeyboardHelperService : IKeyboardHelperService
    {
        private Context _context;

        public KeyboardHelperService(Context context)
        {
            this._context = context;
        }

        public void HideKeyboard()
        {
            var inputMethodManager = InputMethodManager.FromContext(_context);

            if (inputMethodManager != null && _context is Activity)
            {
                var activity = _context as Activity;

                var view = activity.CurrentFocus;

                if (view == null)
                {
                    Log.Warn("HideKeyboard", "No view available, cannot hide keyboard.");
                    return;
                }
                
                // From API 26 the hide calls are posted to run later on the view's thread, so
                // ClearFocus below runs before them; earlier versions hide at once.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    view.Post(() =>
                    {
                        inputMethodManager.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
                        inputMethodManager.HideSoftInputFromInputMethod(view.WindowToken, HideSoftInputFlags.None);
                    });
                }
                else
                {
                    inputMethodManager.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
                    inputMethodManager.HideSoftInputFromInputMethod(view.WindowToken, HideSoftInputFlags.None);
                }
                
                activity.Window.DecorView.ClearFocus();
            }
        }
    }
}
