// Stand-in for Mono.Android's Android.Views, Android.Views.InputMethods, Android.Widget and Android.Text: a plain view tree.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags { NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Center = 17, Top = 48, Bottom = 80, Start = 0x800003, End = 0x800005 }

    public class InflateException : Exception
    {
        public InflateException(string message) : base(message) { }
    }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;
        private static readonly Binder Token = new Binder();
        private IOnClickListener _clickListener;

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }
        public View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public interface IOnClickListener { void OnClick(View v); }

        public Context Context { get; }
        public Resources Resources => Context?.Resources ?? Resources.Instance;
        public int Id { get; set; } = NoId;
        public Java.Lang.Object Tag { get; set; }
        public ViewGroup Parent { get; internal set; }
        public virtual bool Enabled { get; set; } = true;
        public virtual bool Selected { get; set; }
        public bool IsFocused { get; private set; }
        public virtual Drawable Background { get; set; }
        /// <summary>
        /// Every view returns the same token, even one not attached, whereas Android gives null for
        /// a view that is not attached to a window.
        /// </summary>
        public IBinder WindowToken => Token;
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;

        public event EventHandler Click;

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public void SetBackgroundResource(int resid) => Background = resid == 0 ? null : Resources.GetDrawable(resid);

        public bool Post(Action action) { StandIn.Post(action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { StandIn.PostDelayed(action, delayMillis); return true; }

        public void SetOnClickListener(IOnClickListener listener) => _clickListener = listener;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            _clickListener?.OnClick(this);
            // Both the Click event and a listener set through SetOnClickListener run here. In
            // Mono.Android the Click event is carried by the one OnClickListener, so setting
            // either replaces the other.
            return Click != null || _clickListener != null;
        }

        /// <summary>
        /// Focus moves whether or not the view can take it, and the answer is always true, whereas
        /// Android refuses a view that can't take focus and returns false.
        /// </summary>
        public bool RequestFocus()
        {
            var root = this;
            while (root.Parent != null) root = root.Parent;
            root.ClearFocus();
            IsFocused = true;
            return true;
        }

        public virtual void ClearFocus() => IsFocused = false;
        public virtual View FindFocus() => IsFocused ? this : null;

        public void Layout(int l, int t, int r, int b)
        {
            var changed = l != Left || t != Top || r != Right || b != Bottom;
            Left = l; Top = t; Right = r; Bottom = b;
            OnLayout(changed, l, t, r, b);
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }

        public View FindViewById(int id) => Find(id);
        public T FindViewById<T>(int id) where T : View => Find(id) as T;
        internal virtual View Find(int id) => id != NoId && Id == id ? this : null;
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ChildCount => _children.Count;
        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index)
        {
            // Android throws Java.Lang.IllegalStateException here, not InvalidOperationException.
            if (child.Parent != null) throw new InvalidOperationException("The specified child already has a parent.");
            child.Parent = this;
            // An index past the end is appended, whereas Android throws IndexOutOfBoundsException
            // for it. A negative index appends, as on Android.
            if (index < 0 || index > _children.Count) _children.Add(child); else _children.Insert(index, child);
        }

        public virtual void RemoveView(View child) { if (_children.Remove(child)) child.Parent = null; }
        public virtual void RemoveAllViews() { foreach (var c in _children) c.Parent = null; _children.Clear(); }

        public override void ClearFocus() { base.ClearFocus(); foreach (var c in _children) c.ClearFocus(); }

        public override View FindFocus()
        {
            if (IsFocused) return this;
            foreach (var c in _children) { var f = c.FindFocus(); if (f != null) return f; }
            return null;
        }

        internal override View Find(int id)
        {
            var self = base.Find(id);
            if (self != null) return self;
            foreach (var c in _children) { var f = c.Find(id); if (f != null) return f; }
            return null;
        }
    }

    public class Window : Java.Lang.Object
    {
        internal Window(Context context) { DecorView = new Android.Widget.FrameLayout(context); }
        public View DecorView { get; }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private readonly Context _context;
        private LayoutInflater(Context context) { _context = context; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = ResourceTable.Inflate(_context, resource);
            // With attachToRoot false, the root is ignored, whereas Android still uses it to make
            // the view's layout params.
            if (root == null || !attachToRoot) return view;
            root.AddView(view);
            return root;
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { ImeNull = 0, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }

    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        private static readonly InputMethodManager Instance = new InputMethodManager();
        /// <summary>Stand-in record: how often the soft keyboard was asked to hide.</summary>
        public static int HideRequests { get; set; }
        public static InputMethodManager FromContext(Context context) => Instance;

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            HideRequests++;
            StandIn.Trace("[keyboard] hidden");
            return true;
        }

        /// <summary>
        /// Does nothing here and isn't counted in HideRequests, while Android hides the soft input
        /// for that token.
        /// </summary>
        public void HideSoftInputFromInputMethod(IBinder token, HideSoftInputFlags flags) { }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
        TextVariationUri = 0x10, TextVariationEmailAddress = 0x20, NumberFlagSigned = 0x1000, NumberFlagDecimal = 0x2000,
        TextFlagCapCharacters = 0x1000, TextFlagCapWords = 0x2000, TextFlagCapSentences = 0x4000,
        TextFlagAutoCorrect = 0x8000, TextFlagMultiLine = 0x20000, TextFlagNoSuggestions = 0x80000
    }

    public interface IInputFilter { }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max) { Max = max; }
        public int Max { get; }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text, int start, int beforeCount, int afterCount)
        {
            Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount;
        }
        public string Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }
}
