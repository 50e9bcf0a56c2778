/*
 * Shows the shared AutoCompleteView as a native AutoCompleteTextView whose suggestions match by
 * name prefix or by phonetic code. The renderer copies text both ways between the Forms element
 * and the native view, rebuilds the adapter when the element's suggestions change, and maps the
 * return key type to an IME action. The adapter keeps a working list that its filter replaces with
 * every result set. Count, GetView and GetItemAt all read that list, so positions refer to the
 * suggestions on screen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Abfallratgeber.Models;
using Abfallratgeber.UIComponents;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using de.galmenex.droid.extensions;
using de.galmenex.services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(AutoCompleteView), typeof(Abfallratgeber.Droid.UIComponents.AutoCompleteViewRenderer))]

namespace Abfallratgeber.Droid.UIComponents
{
	public class AutoCompleteViewRenderer : ViewRenderer
	{
		private AutoCompleteTextView _nativeView;
		private readonly int _textViewResourceId = Android.Resource.Layout.SimpleSpinnerDropDownItem;
		
		public AutoCompleteViewRenderer( Android.Content.Context context ) : base( context )
		{
			
		}
		
		protected override void OnElementChanged( ElementChangedEventArgs<Xamarin.Forms.View> e )
		{
			base.OnElementChanged( e );
			
			var element = Element as AutoCompleteView;
			
			if( element != null )
			{
				// Threshold 1 starts filtering after one typed character. The Suggestions cast
				// throws unless the value is null or a List<AutocompleteDataModel>.
				_nativeView = new AutoCompleteTextView( Context )
				{
					Hint = element.Placeholder,
					Threshold = 1,
					Gravity = GravityFlags.Center,
					InputType = element.Keyboard.ToInputType(),
					Text = element.Text,
					Adapter = new PhoneticAutocompleteArrayAdapter( Context, _textViewResourceId, (List<AutocompleteDataModel>) element.Suggestions )
				};
				
				_nativeView.SetBackgroundColor( Color.Transparent.ToAndroid() );
				
				_nativeView.SetFilters( new IInputFilter[] { new InputFilterLengthFilter( element.MaxLength ) } );
				_nativeView.SetTextColor( Color.Black.ToAndroid() );
				
				_nativeView.TextChanged += TextViewOnTextChanged;
				_nativeView.ItemClick += _nativeView_ItemClick;
				
				SetReturnType( element );
				
				element.SuggestionsChanged += OnXamSuggestionsChanged;
				element.TextChanged += OnXamTextChanged;
				
				// Focus is kept only for Next so the user can move on; every action key press
				// raises Completed.
				_nativeView.EditorAction += ( sender, args ) =>
				                            {
					                            if( element.ReturnType != EntryReturnType.Next )
					                            {
						                            element.Unfocus();
					                            }
					
					                            element.InvokeCompleted();
				                            };
				
				SetNativeControl( _nativeView );
			}
		}
		
		private void SetReturnType( AutoCompleteView entry )
		{
			// Types without a case, including Default, fall back to Done.
			switch( entry.ReturnType )
			{
				case EntryReturnType.Go:
					_nativeView.ImeOptions = ImeAction.Go;
					_nativeView.SetImeActionLabel( "Go", ImeAction.Go );
					break;
				
				case EntryReturnType.Next:
					_nativeView.ImeOptions = ImeAction.Next;
					_nativeView.SetImeActionLabel( "Next", ImeAction.Next );
					break;
				
				case EntryReturnType.Search:
					_nativeView.ImeOptions = ImeAction.Search;
					_nativeView.SetImeActionLabel( "Search", ImeAction.Search );
					break;
				
				case EntryReturnType.Send:
					_nativeView.ImeOptions = ImeAction.Send;
					_nativeView.SetImeActionLabel( "Send", ImeAction.Send );
					break;
				
				default:
					_nativeView.ImeOptions = ImeAction.Done;
					_nativeView.SetImeActionLabel( "Done", ImeAction.Done );
					break;
			}
		}
		
		/// <summary>
		/// Moves the caret to the end after replacing the text, so further typing appends. Text the
		/// native view already shows (the user's own edit) is left alone, and so is its caret.
		/// </summary>
		private void OnXamTextChanged( object sender, Xamarin.Forms.TextChangedEventArgs e )
		{
			// This check also ends the round trip between the two text handlers: a native edit
			// sets element.Text, and its change arrives here already equal.
			if( _nativeView.Text == e.NewTextValue )
			{
				return;
			}
			
			_nativeView.Text = e.NewTextValue;
			_nativeView.SetSelection( _nativeView.Text.Length );
		}
		
		private void _nativeView_ItemClick( object sender, AdapterView.ItemClickEventArgs e )
		{
			// The position indexes the filtered list the dropdown shows; setting Text fires
			// TextViewOnTextChanged, which passes the chosen name to the element.
			_nativeView.Text = ((PhoneticAutocompleteArrayAdapter) _nativeView.Adapter).GetItemAt( e.Position ).DisplayName;
			_nativeView.SetSelection( _nativeView.Text.Length );
		}
		
		private void OnXamSuggestionsChanged( object sender, EventArgs e )
		{
			var element = Element as AutoCompleteView;
			
			if( element == null )
			{
				return;
			}
			
			// A fresh adapter is built so filtering starts from the whole new list instead of the
			// last results.
			_nativeView.Adapter = new PhoneticAutocompleteArrayAdapter( Context, _textViewResourceId, (List<AutocompleteDataModel>) element.Suggestions );
		}
		
		private void TextViewOnTextChanged( object sender, Android.Text.TextChangedEventArgs e )
		{
			var element = Element as AutoCompleteView;
			
			if( element != null )
			{
				element.Text = e.Text.ToString();
			}
		}
	}
	
	/// <summary>
	/// Count and GetView read _list, which the filter refills; the filter holds its own full copy,
	/// so narrowing never loses items.
	/// </summary>
	public class PhoneticAutocompleteArrayAdapter : ArrayAdapter<AutocompleteDataModel>
	{
		private readonly int _textViewResourceId;
		private List<AutocompleteDataModel> _list;
		private readonly Filter _filter;
		
		public PhoneticAutocompleteArrayAdapter( Android.Content.Context context, int textViewResourceId, List<AutocompleteDataModel> list ) : base( context, textViewResourceId, list )
		{
			_textViewResourceId = textViewResourceId;
			
			// Copied, so that the filter's results never change the caller's list; the base adapter
			// still receives the original argument.
			_list = new List<AutocompleteDataModel>( list ?? new List<AutocompleteDataModel>() );
			
			_filter = new PhoneticFilter( this, _list );
		}
		
		/// <summary>
		/// Reuses convertView when given, otherwise inflates the dropdown item layout, and shows
		/// the item's DisplayName in its Text1 view.
		/// </summary>
		public override Android.Views.View GetView( int position, Android.Views.View convertView, ViewGroup parent )
		{
			var view = convertView;
			
			if( view == null )
			{
				view = ((LayoutInflater) Context.GetSystemService( Android.Content.Context.LayoutInflaterService )).Inflate( _textViewResourceId, null );
			}
			
			var currentItem = _list[position];
			
			if( currentItem != null )
			{
				var text = view.FindViewById<TextView>( Android.Resource.Id.Text1 );
				
				if( text != null )
				{
					text.Text = currentItem.DisplayName;
				}
			}
			
			return view;
		}
		
		public override Filter Filter => _filter;
		
		public override int Count => _list.Count;
		
		/// <summary>
		/// Out-of-range positions give an empty model instead of throwing.
		/// </summary>
		public AutocompleteDataModel GetItemAt( int position )
		{
			if( position < 0 || position >= Count )
			{
				return new AutocompleteDataModel();
			}
			
			return _list[position];
		}
		
		/// <summary>
		/// Copies the list once at construction, so each pass filters all items.
		/// </summary>
		private class PhoneticFilter : Filter
		{
			private List<AutocompleteDataModel> _list;
			private PhoneticAutocompleteArrayAdapter _adapter;
			
			public PhoneticFilter( PhoneticAutocompleteArrayAdapter adapter, IList<AutocompleteDataModel> list )
			{
				_adapter = adapter;
				
				_list = new List<AutocompleteDataModel>();
				
				if( list != null )
				{
					_list.AddRange( list );
				}
			}

			/// <summary>
			/// Turns the picked result back into the text put in the field, its DisplayName.
			/// </summary>
			public override Java.Lang.ICharSequence ConvertResultToStringFormatted( Java.Lang.Object resultValue )
			{
				var value = resultValue.Cast<AutocompleteDataModel>().DisplayName;
				return new Java.Lang.String( value );
			}
			
			/// <summary>
			/// Runs off the UI thread. Case-insensitive DisplayName prefix matches come first.
			/// Items whose stored Phonetic starts with the pattern's code are appended, skipping
			/// those whose DisplayName matches a direct match. Any exception leaves the empty
			/// results, which clears the list.
			/// </summary>
			protected override FilterResults PerformFiltering( Java.Lang.ICharSequence constraint )
			{
				var results = new FilterResults();
				
				try
				{
					// A null constraint returns empty results, so PublishResults leaves no
					// suggestions.
					if( constraint == null )
					{
						return results;
					}
					
					var pattern = constraint.ToString();
					
					var phonetic = Phonetic.ToPhoneticCode( pattern );
					
					var suggestions = _list.Where( item => item.DisplayName.StartsWith( pattern, StringComparison.OrdinalIgnoreCase ) ).ToList();
					
					var phoneticItems = _list.Where( item => !string.IsNullOrEmpty( item.Phonetic ) && item.Phonetic.StartsWith( phonetic ) );
					
					suggestions.AddRange( phoneticItems.Where( phoneticItem => suggestions.FindIndex( directItem => directItem != null && phoneticItem != null && directItem.DisplayName == phoneticItem.DisplayName ) < 0 ) );
					
					// Items cross into FilterResults as Java objects and are turned back into
					// models in PublishResults.
					results.Values = Java.Lang.Object.FromArray( suggestions.Select( item => item.ToJavaObject() ).ToArray() );
					results.Count = suggestions.Count;
				}
				catch( Exception exception )
				{
					Android.Util.Log.Error( "PerformFiltering", exception.Message );
				}
				
				return results;
			}
			
			/// <summary>
			/// Runs on the UI thread: _list is cleared first, so empty results show no suggestions,
			/// and then the adapter redraws.
			/// </summary>
			protected override void PublishResults( Java.Lang.ICharSequence constraint, FilterResults results )
			{
				_adapter._list.Clear();
				
				if( results != null && results.Count > 0 )
				{
					using( var values = results.Values )
					{
						var suggestions = values.ToArray<Java.Lang.Object>().Select( r => r.ToNetObject<AutocompleteDataModel>() ).ToList();
						
						_adapter._list.AddRange( suggestions );
					}
				}
				
				_adapter.NotifyDataSetChanged();
				
				// Both are disposed only after their values were copied into _list.
				constraint?.Dispose();
				results?.Dispose();
			}
		}
	}
}
