// Stand-in for Mono.Android's Android.Widget: text views, image buttons, layouts, adapters, filters, Toast.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }
    public enum ToastLength { Short = 0, Long = 1 }

    public class TextView : View
    {
        private string _text = "";
        private IInputFilter[] _filters = new IInputFilter[0];

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId) { Handled = handled; ActionId = actionId; }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public string Text
        {
            get => _text;
            set
            {
                var text = value ?? "";
                foreach (var f in _filters.OfType<InputFilterLengthFilter>())
                    if (text.Length > f.Max) text = text.Substring(0, f.Max);
                // Setting the same text raises no TextChanged, while Android notifies watchers on
                // every SetText. The event always reports the whole text as replaced from position
                // 0, so setting "ab" over "xyz" gives start 0, before 3, after 2.
                if (text == _text) return;
                var before = _text.Length;
                _text = text;
                TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, before, text.Length));
                OnTextUpdated();
            }
        }

        public string Hint { get; set; }
        public GravityFlags Gravity { get; set; }
        public InputTypes InputType { get; set; }
        public ImeAction ImeOptions { get; set; }
        public string ImeActionLabel { get; private set; }
        /// <summary>Stand-in record of the last SetTextColor.</summary>
        public Color TextColor { get; private set; } = Color.Black;

        public void SetTextColor(Color color) => TextColor = color;
        public void SetFilters(IInputFilter[] filters) => _filters = filters ?? new IInputFilter[0];
        public void SetImeActionLabel(string label, ImeAction actionId) => ImeActionLabel = label;

        /// <summary>
        /// Only the EditorAction event is raised here. Android's default also moves focus on Next
        /// and closes the keyboard on Done when no handler consumes the action.
        /// </summary>
        public virtual void OnEditorAction(ImeAction actionCode) =>
            EditorAction?.Invoke(this, new EditorActionEventArgs(false, actionCode));

        internal virtual void OnTextUpdated() { }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int SelectionStart { get; private set; }
        public void SetSelection(int index) => SelectionStart = index;
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

        public int Threshold { get; set; } = 2;
        public BaseAdapter Adapter { get; set; }

        /// <summary>Stand-in: the texts the drop-down shows now, as the adapter renders them.</summary>
        public IList<string> DropDownItems =>
            Enumerable.Range(0, Adapter?.Count ?? 0).Select(i => (Adapter.GetView(i, null, null) as TextView)?.Text).ToList();

        /// <summary>Stand-in for a tap on a drop-down entry.</summary>
        public void PerformItemClick(int position) =>
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(null, null, position, position));

        internal override void OnTextUpdated()
        {
            if (Text.Length >= Threshold) (Adapter as IFilterable)?.Filter?.InvokeFilter(new Java.Lang.String(Text));
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Drawable Drawable { get; private set; }
        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Orientation Orientation { get; set; }
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context) { }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public interface IFilterable { Filter Filter { get; } }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        /// <summary>Stand-in record: how often the data set was reported changed.</summary>
        public int ChangeCount { get; private set; }
        public void NotifyDataSetChanged() => ChangeCount++;
    }

    public class ArrayAdapter<T> : BaseAdapter, IFilterable
    {
        private readonly int _resource;
        private readonly IList<T> _objects;

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            Context = context; _resource = textViewResourceId; _objects = objects ?? new List<T>();
        }

        public Context Context { get; }
        public override int Count => _objects.Count;
        public virtual T GetItem(int position) => _objects[position];
        /// <summary>
        /// Returns null here, so an AutoCompleteTextView with a plain ArrayAdapter never filters.
        /// Android's ArrayAdapter supplies a prefix filter.
        /// </summary>
        public virtual Filter Filter => null;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(Context).Inflate(_resource, parent, false);
            // Falls back to a text1 child and leaves the view unchanged if there is none.
            // Android's ArrayAdapter, given no field id, requires the root to be a TextView and
            // throws IllegalStateException otherwise.
            var text = view as TextView ?? view.FindViewById<TextView>(Android.Resource.Id.Text1);
            if (text != null) text.Text = GetItem(position)?.ToString();
            return view;
        }
    }

    public abstract class Filter : Java.Lang.Object
    {
        public class FilterResults : Java.Lang.Object
        {
            public Java.Lang.Object Values { get; set; }
            public int Count { get; set; }
        }

        protected abstract FilterResults PerformFiltering(Java.Lang.ICharSequence constraint);
        protected abstract void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results);
        public virtual Java.Lang.ICharSequence ConvertResultToStringFormatted(Java.Lang.Object resultValue) => new Java.Lang.String(resultValue?.ToString());

        /// <summary>Runs the filter at once (a device would run it on a worker thread).</summary>
        public void InvokeFilter(Java.Lang.ICharSequence constraint) => PublishResults(constraint, PerformFiltering(constraint));
    }

    public class Toast : Java.Lang.Object
    {
        private readonly string _text;
        private Toast(string text) { _text = text; }

        /// <summary>Stand-in record: the text of the last toast shown, and all shown.</summary>
        public static string LastText { get; set; }
        public static List<string> Shown { get; } = new List<string>();

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.GetString(resId));

        public void Show()
        {
            lock (Shown) { LastText = _text; Shown.Add(_text); }
            StandIn.Print("[toast] " + _text);
        }
    }
}
