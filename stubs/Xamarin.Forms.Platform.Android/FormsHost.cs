// Stand-in for what FormsAppCompatActivity.LoadApplication does on Android (part of the
// Xamarin.Forms.Platform.Android stand-in): shows the app's pages headless, sends them
// Appearing/Disappearing, prints each page shown and answers DisplayAlert/DisplayActionSheet.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class FormsHost
    {
        static List<Page> _visible = new List<Page>();
        static bool _updating, _again;

        public static Application Application { get; private set; }
        /// <summary>Pages shown now, outermost first: the main page, its containers, their current pages.</summary>
        public static IReadOnlyList<Page> VisiblePages => _visible;
        /// <summary>The innermost page shown (e.g. the NavigationPage's current page in the flyout's detail).</summary>
        public static Page CurrentPage => _visible.LastOrDefault();
        /// <summary>Each page shown, as printed: type name and title.</summary>
        public static List<string> Shown { get; } = new List<string>();
        public static List<Uri> OpenedUris { get; } = new List<Uri>();
        public static bool QuitRequested { get; set; }

        /// <summary>Raised for each visual element when first shown: where renderers get attached.</summary>
        public static event Action<VisualElement> ElementAttached;
        /// <summary>Raised for each page that becomes visible, after its Appearing.</summary>
        public static event Action<Page> PageShown;

        public static void LoadApplication(Application app)
        {
            if (!Forms.IsInitialized) throw new InvalidOperationException("Forms.InitCore() must run first");
            if (Application != null)
            {
                Application.PropertyChanged -= OnPropertyChanged;
                Application.DescendantAdded -= OnDescendantAdded;
                Show(new List<Page>());
            }
            Application.Current = Application = app;
            Dialogs.Subscribe();
            app.PropertyChanged += OnPropertyChanged;
            app.DescendantAdded += OnDescendantAdded;
            app.SendStart();
            Update();
        }

        /// <summary>Works out which pages are visible now and sends the changes.</summary>
        public static void Update()
        {
            if (_updating) { _again = true; return; }
            _updating = true;
            try
            {
                do
                {
                    _again = false;
                    var now = new List<Page>();
                    Collect(Application?.MainPage, now);
                    Show(now);
                } while (_again);
            }
            finally { _updating = false; }
        }

        static void Show(List<Page> now)
        {
            var before = _visible;
            _visible = now;
            foreach (var page in Enumerable.Reverse(before).Where(p => !now.Contains(p)))
            {
                page.PropertyChanged -= OnPropertyChanged;
                page.SendDisappearing();
            }
            var added = now.Where(p => !before.Contains(p)).ToList();
            foreach (var page in added)
            {
                page.PropertyChanged += OnPropertyChanged;
                if (!(page is NavigationPage || page is FlyoutPage || page is MultiPage<Page>))
                {
                    var line = $"{page.GetType().Name} \"{page.Title}\"";
                    Shown.Add(line);
                    Console.WriteLine("page shown: " + line);
                }
                Attach(page); // alerts the page raised before it was shown come now
            }
            // A container's Appearing reaches its current page too; pages get it once.
            foreach (var page in added)
            {
                page.SendAppearing();
                PageShown?.Invoke(page);
            }
            var root = Application?.MainPage;
            if (root != null && added.Count > 0)
            {
                root.Layout(new Rectangle(Point.Zero, Forms.ScreenSize));
                root.ForceLayout();
            }
        }

        static void Collect(Page page, List<Page> list)
        {
            if (page == null) return;
            list.Add(page);
            switch (page)
            {
                case FlyoutPage flyout:
                    if (flyout.IsPresented) Collect(flyout.Flyout, list);
                    Collect(flyout.Detail, list);
                    break;
                case NavigationPage navigation: Collect(navigation.CurrentPage, list); break;
                case MultiPage<Page> multi: Collect(multi.CurrentPage, list); break;
            }
        }

        static void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "MainPage": case "CurrentPage": case "Detail": case "Flyout": case "IsPresented": Update(); break;
            }
        }

        static void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            // Only into a page shown now; a page itself is attached when it is shown.
            var element = e.Element;
            while (element != null && !(element is Page)) element = element.Parent;
            if (element != e.Element && _visible.Contains(element)) Attach(e.Element);
        }

        // What a renderer does for an element: marks it platform-enabled (so it measures and lays out).
        static void Attach(Element element)
        {
            foreach (var ve in new[] { element }.Concat(element.Descendants()).OfType<VisualElement>())
            {
                if (ve.IsPlatformEnabled) continue;
                ve.IsPlatformEnabled = true;
                ElementAttached?.Invoke(ve);
                if (ve is ListView list) AttachRows(list);
            }
        }

        // A list shows its rows: each templated cell's view is attached, also those of rows added later.
        static void AttachRows(ListView list)
        {
            void AttachCells()
            {
                var items = list.TemplatedItems;
                var cells = list.IsGroupingEnabled ? Enumerable.Range(0, items.Count).SelectMany(i => ((ITemplatedItemsList<Cell>)items).GetGroup(i).Cast<Cell>()) : items.Cast<Cell>();
                foreach (var cell in cells.OfType<ViewCell>().Where(c => c.View != null))
                    Attach(cell.View);
            }
            list.TemplatedItems.CollectionChanged += (s, e) => AttachCells();
            AttachCells();
        }
    }

    /// <summary>DisplayAlert and DisplayActionSheet: printed, kept and answered at once by the run.</summary>
    public static class Dialogs
    {
        static readonly object Subscriber = new object();
        static bool _subscribed;

        /// <summary>Answers for the next alerts (true = accept); when empty, cancel (false).</summary>
        public static Queue<bool> AlertAnswers { get; } = new Queue<bool>();
        /// <summary>Answers for the next action sheets (a button's text); when empty, the first button.</summary>
        public static Queue<string> ActionSheetAnswers { get; } = new Queue<string>();
        /// <summary>Each dialog as printed, with its answer.</summary>
        public static List<string> Log { get; } = new List<string>();

        internal static void Subscribe()
        {
            if (_subscribed) return;
            _subscribed = true;
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, args) =>
            {
                var answer = AlertAnswers.Count > 0 ? AlertAnswers.Dequeue() : false;
                Print($"alert: {args.Title} | {args.Message} [{args.Accept}/{args.Cancel}] -> {(answer ? args.Accept : args.Cancel)}");
                args.SetResult(answer);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, (page, args) =>
            {
                var buttons = args.Buttons?.ToList() ?? new List<string>();
                var answer = ActionSheetAnswers.Count > 0 ? ActionSheetAnswers.Dequeue() : buttons.FirstOrDefault() ?? args.Cancel;
                Print($"action sheet: {args.Title} [{string.Join(", ", buttons)}; destruction {args.Destruction}; cancel {args.Cancel}] -> {answer}");
                args.SetResult(answer);
            });
        }

        static void Print(string line)
        {
            Log.Add(line);
            Console.WriteLine(line);
        }
    }
}
