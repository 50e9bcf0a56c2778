// Stand-in for the Android side of Xamarin.Forms.Platform.Android (part of that stand-in): Forms.Init(Context, Bundle),
// FormsAppCompatActivity, the renderer base classes, the AppCompat page renderers, and the colour and keyboard extensions.
// Renderers registered by [assembly: ExportRenderer] are created for the elements shown (SetElement runs them).
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Graphics.Drawable;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AColor = Android.Graphics.Color;
using AToolbar = AndroidX.AppCompat.Widget.Toolbar;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
    public static partial class Forms
    {
        /// <summary>Android's Forms.Init: the headless core, then renderers for the shown elements, made with this context.</summary>
        public static void Init(Context activity, Bundle bundle)
        {
            InitCore();
            Platform.Android.Platform.Init(activity);
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        AView View { get; }
        void SetElement(VisualElement element);
    }

    public static class Platform
    {
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> Renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        static readonly ConditionalWeakTable<VisualElement, AView> Placeholders = new ConditionalWeakTable<VisualElement, AView>();
        static Context _context;
        static bool _subscribed;

        /// <summary>Where the renderers' views go: the activity's content under the toolbar.</summary>
        internal static FrameLayout Container { get; set; }

        public static IVisualElementRenderer GetRenderer(VisualElement element) => Renderers.TryGetValue(element, out var r) ? r : null;

        internal static void Init(Context context)
        {
            _context = context;
            Registrar.RegisterRenderers(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .SelectMany(a => a.GetCustomAttributes<ExportRendererAttribute>()).ToArray());
            if (_subscribed) return;
            _subscribed = true;
            FormsHost.ElementAttached += Attach;
            FormsHost.PageShown += _ => Relayout();
        }

        static void Attach(VisualElement element)
        {
            element.FocusChangeRequested += OnFocusChangeRequested;
            var type = Registrar.Registered.GetHandlerTypeForObject(element);
            if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type)) return;
            var renderer = (IVisualElementRenderer)Activator.CreateInstance(type, _context);
            Renderers.AddOrUpdate(element, renderer);
            Container?.AddView(renderer.View);
            renderer.SetElement(element);
        }

        // A page change is a layout pass for the page renderers (the toolbar icons follow it).
        static void Relayout()
        {
            foreach (var page in FormsHost.VisiblePages)
                if (GetRenderer(page)?.View is AView view) view.Layout(view.Left, view.Top, view.Right, view.Bottom);
        }

        // Focus moves to the element's native view (a plain view where no renderer is registered).
        static void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            var element = (VisualElement)sender;
            var renderer = GetRenderer(element);
            var view = (renderer?.View as ViewGroup)?.GetChildAt(0) ?? renderer?.View ?? Placeholders.GetValue(element, _ =>
            {
                var placeholder = new AView(_context);
                Container?.AddView(placeholder);
                return placeholder;
            });
            if (e.Focus) view.RequestFocus(); else view.ClearFocus();
            ((IElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, e.Focus);
            e.Result = true;
        }

        internal static AToolbar Toolbar(Context context) => (context as FormsAppCompatActivity)?.Toolbar;
    }

    public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        internal AToolbar Toolbar { get; private set; }

        /// <summary>Lays out the toolbar and a container for the renderers, then shows the app.</summary>
        protected void LoadApplication(Application application)
        {
            var content = new LinearLayout(this) { Orientation = Orientation.Vertical };
            if (ToolbarResource != 0)
            {
                var toolbar = LayoutInflater.From(this).Inflate(ToolbarResource, null);
                Toolbar = toolbar as AToolbar;
                content.AddView(toolbar);
            }
            content.AddView(Platform.Container = new FrameLayout(this));
            SetContentView(content);
            FormsHost.LoadApplication(application);
        }

        /// <summary>Back goes to the Forms pages first (a NavigationPage pops when it can); else the activity finishes.</summary>
        public override void OnBackPressed()
        {
            if (FormsHost.Application?.MainPage?.SendBackButtonPressed() == true) return;
            base.OnBackPressed();
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public abstract class VisualElementRenderer<TElement> : FrameLayout, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }

        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        AView IVisualElementRenderer.View => this;
        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null)
            {
                old.PropertyChanged -= OnElementPropertyChanged;
                old.SizeChanged -= OnElementSizeChanged;
            }
            Element = element;
            if (element != null)
            {
                element.PropertyChanged += OnElementPropertyChanged;
                element.SizeChanged += OnElementSizeChanged;
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
            OnElementSizeChanged(element, EventArgs.Empty);
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        // The native view follows the element's bounds, in pixels.
        void OnElementSizeChanged(object sender, EventArgs e)
        {
            var bounds = Element?.Bounds ?? Rectangle.Zero;
            var density = Resources.DisplayMetrics.Density;
            Layout((int)(bounds.Left * density), (int)(bounds.Top * density), (int)(bounds.Right * density), (int)(bounds.Bottom * density));
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null) RemoveView(Control);
            Control = control;
            AddView(control);
        }
    }

    public class ViewRenderer : ViewRenderer<View, AView>
    {
        public ViewRenderer(Context context) : base(context) { }
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self) =>
            new AColor((int)(255 * self.R), (int)(255 * self.G), (int)(255 * self.B), (int)(255 * self.A));

        /// <summary>The colour for the enabled state; the disabled state keeps the defaults' colour.</summary>
        public static ColorStateList ToAndroidPreserveDisabled(this Color color, ColorStateList defaults) =>
            new ColorStateList(new[] { new[] { 16842910 }, new[] { -16842910 } }, new[] { color.ToAndroid().ToArgb(), defaults.DefaultColor });
    }

    public static class KeyboardExtensions
    {
        /// <summary>
        /// Custom keyboards get the plain text class here, unlike Xamarin.Forms, which turns their
        /// capitalisation, spell-check and suggestion flags into input types.
        /// </summary>
        public static InputTypes ToInputType(this Keyboard self)
        {
            if (self == Keyboard.Numeric) return InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            if (self == Keyboard.Telephone) return InputTypes.ClassPhone;
            if (self == Keyboard.Email) return InputTypes.ClassText | InputTypes.TextVariationEmailAddress;
            if (self == Keyboard.Url) return InputTypes.ClassText | InputTypes.TextVariationUri;
            if (self == Keyboard.Text || self == Keyboard.Chat) return InputTypes.ClassText | InputTypes.TextFlagCapSentences;
            return InputTypes.ClassText;
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    /// <summary>The flyout page's drawer: on each layout pass the toolbar shows the drawer toggle while the detail is at its root.</summary>
    public class MasterDetailPageRenderer : VisualElementRenderer<FlyoutPage>
    {
        public MasterDetailPageRenderer(Context context) : base(context) { }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            var toolbar = Platform.Toolbar(Context);
            if (toolbar != null && toolbar.NavigationIcon == null && (Element?.Detail as NavigationPage)?.StackDepth == 1)
                toolbar.NavigationIcon = new DrawerArrowDrawable(Context);
        }
    }

    /// <summary>Pushes and pops of the navigation page: a pushed page gets the back arrow on the toolbar, the root page none.</summary>
    public class NavigationPageRenderer : VisualElementRenderer<NavigationPage>
    {
        public NavigationPageRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement is INavigationPageController old)
            {
                old.PushRequested -= OnPushRequested;
                old.PopRequested -= OnPopRequested;
            }
            if (e.NewElement is INavigationPageController now)
            {
                now.PushRequested += OnPushRequested;
                now.PopRequested += OnPopRequested;
            }
        }

        void OnPushRequested(object sender, NavigationRequestedEventArgs e) => e.Task = OnPushAsync(e.Page, e.Animated);

        void OnPopRequested(object sender, NavigationRequestedEventArgs e) => e.Task = OnPopViewAsync(e.Page, e.Animated);

        protected virtual Task<bool> OnPushAsync(Page view, bool animated)
        {
            // A push here only sets the toolbar icon and reports success at once, while the
            // AppCompat renderer of Xamarin.Forms also shows the pushed page and completes the
            // task when its transition ends.
            var toolbar = Platform.Toolbar(Context);
            if (toolbar != null) toolbar.NavigationIcon = new DrawerArrowDrawable(Context);
            return Task.FromResult(true);
        }

        protected virtual Task<bool> OnPopViewAsync(Page page, bool animated)
        {
            // A pop likewise only clears the icon and completes at once; no page view is removed.
            var toolbar = Platform.Toolbar(Context);
            if (toolbar != null && Element.StackDepth <= 2) toolbar.NavigationIcon = null;
            return Task.FromResult(true);
        }
    }
}
