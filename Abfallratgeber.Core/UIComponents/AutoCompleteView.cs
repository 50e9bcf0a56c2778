/*
 * A bindable entry view. Its bindable properties carry text, placeholder, suggestions and keyboard
 * settings to whatever renders it. Changes to Text and Suggestions are passed on as the
 * TextChanged and SuggestionsChanged events. Completed is raised from outside through
 * InvokeCompleted, so the code that handles the native entry can report when input is finished.
 * Text binds two-way by default, so edits made by the native side flow back to the bound view
 * model without extra binding setup.
 */
using System;
using System.Collections.Generic;
using Abfallratgeber.Models;
using Xamarin.Forms;

namespace Abfallratgeber.UIComponents
{
    /// <summary>An entry that offers suggestions while typing; the platform renderer does the matching.</summary>
    public class AutoCompleteView : View
    {
        /// <summary>
        /// The property-changed callback forwards the old and new values as TextChangedEventArgs.
        /// Every stored change of Text raises TextChanged, including changes made by a binding.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(AutoCompleteView), string.Empty, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((AutoCompleteView)bindable).TextChanged?.Invoke(bindable, new TextChangedEventArgs((string)oldValue, (string)newValue)));
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(AutoCompleteView), string.Empty);
        /// <summary>
        /// SuggestionsChanged fires only when a different object is assigned to Suggestions. Adding
        /// items to the same list raises nothing, so callers must replace the whole list to
        /// refresh.
        /// </summary>
        public static readonly BindableProperty SuggestionsProperty = BindableProperty.Create(nameof(Suggestions), typeof(IEnumerable<AutocompleteDataModel>), typeof(AutoCompleteView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((AutoCompleteView)bindable).SuggestionsChanged?.Invoke(bindable, EventArgs.Empty));
        /// <summary>
        /// The default of int.MaxValue means no length limit unless one is bound.
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(AutoCompleteView), int.MaxValue);
        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(AutoCompleteView), Keyboard.Default);
        public static readonly BindableProperty ReturnTypeProperty = BindableProperty.Create(nameof(ReturnType), typeof(EntryReturnType), typeof(AutoCompleteView), EntryReturnType.Done);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(AutoCompleteView), Color.Default);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public IEnumerable<AutocompleteDataModel> Suggestions { get => (IEnumerable<AutocompleteDataModel>)GetValue(SuggestionsProperty); set => SetValue(SuggestionsProperty, value); }
        public int MaxLength { get => (int)GetValue(MaxLengthProperty); set => SetValue(MaxLengthProperty, value); }
        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
        public EntryReturnType ReturnType { get => (EntryReturnType)GetValue(ReturnTypeProperty); set => SetValue(ReturnTypeProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler SuggestionsChanged;
        public event EventHandler Completed;

        /// <summary>
        /// Events can be raised only inside their declaring class, so this method lets other code
        /// raise Completed.
        /// </summary>
        public void InvokeCompleted() => Completed?.Invoke(this, EventArgs.Empty);
    }
}
