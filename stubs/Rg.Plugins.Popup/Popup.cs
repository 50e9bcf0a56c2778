// Stand-in for the Rg.Plugins.Popup library (not served for net10.0): popup pages on a stack of
// their own over the app; push sends the popup Appearing, pop sends it Disappearing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>Android's Init(Context, Bundle): nothing to set up on the stand-in.</summary>
        public static void Init(object context = null, object bundle = null) { }

        /// <summary>Back closes the top popup; true when there was one, else the handler runs.</summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var top = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (top == null) { backPressedHandler?.Invoke(); return false; }
            PopupNavigation.Instance.RemovePageAsync(top);
            return true;
        }
    }
}

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions { Center, Left, Right, Top, Bottom }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        public event EventHandler BackgroundClicked;

        /// <summary>A tap outside the popup's content: true closes the popup.</summary>
        protected virtual bool OnBackgroundClicked() => CloseWhenBackgroundIsClicked;

        /// <summary>What the platform calls on a tap on the background; removes the popup if it asks to.</summary>
        public async void SendBackgroundClick()
        {
            BackgroundClicked?.Invoke(this, EventArgs.Empty);
            if (OnBackgroundClicked())
                await PopupNavigation.Instance.RemovePageAsync(this);
        }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public sealed class PopupNavigation
    {
        readonly List<PopupPage> _stack = new List<PopupPage>();

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        /// <summary>The popups shown, bottom first.</summary>
        public IReadOnlyList<PopupPage> PopupStack => _stack.ToList();

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (_stack.Contains(page)) return Task.FromException(new InvalidOperationException("The popup is already shown"));
            _stack.Add(page);
            page.Parent = Application.Current; // resources and styles as for the app's pages
            foreach (var ve in new[] { page }.Concat(page.Descendants()).OfType<VisualElement>()) ve.IsPlatformEnabled = true;
            var main = Application.Current?.MainPage;
            if (main != null && main.Width > 0) page.Layout(main.Bounds);
            Console.WriteLine($"popup shown: {page.GetType().Name}");
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true) =>
            _stack.Count == 0 ? Task.FromException(new InvalidOperationException("No popup to pop")) : RemovePageAsync(_stack[^1], animate);

        public async Task PopAllAsync(bool animate = true)
        {
            while (_stack.Count > 0) await RemovePageAsync(_stack[^1], animate);
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (!_stack.Remove(page)) return Task.FromException(new InvalidOperationException("The popup is not shown"));
            Console.WriteLine($"popup closed: {page.GetType().Name}");
            page.SendDisappearing();
            page.Parent = null;
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtensions
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true) => PopupNavigation.Instance.PushAsync(page, animate);
        public static Task PopPopupAsync(this INavigation navigation, bool animate = true) => PopupNavigation.Instance.PopAsync(animate);
    }
}
