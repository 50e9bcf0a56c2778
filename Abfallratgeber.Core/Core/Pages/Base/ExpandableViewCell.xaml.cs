/*
 * List cell that runs a bindable command with its bindable parameter when tapped, ignoring taps
 * when no command is set, and carries a height value that also sets the cell's Height when
 * assigned through its property.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Abfallratgeber.Core.Pages.Base
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ExpandableViewCell : ViewCell
	{
		public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command",
			typeof(ICommand), typeof(ExpandableViewCell), null, BindingMode.TwoWay, null,
			OnCommandPropertyChanged);

		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
			"CommandParameter", typeof(object), typeof(ExpandableViewCell), null, BindingMode.TwoWay,
			null,
			OnCommandParameterPropertyChanged);
		public ICommand Command
		{
			get => (ICommand)GetValue(CommandProperty);
			set => SetValue(CommandProperty, value);
		}

		public object CommandParameter
		{
			get => GetValue(CommandParameterProperty);
			set => SetValue(CommandParameterProperty, value);
		}

		private static void OnCommandParameterPropertyChanged(BindableObject bindable, object oldValue,
			object newValue)
		{
		}

		private static void OnCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
		}

		/// <summary>
		/// CanExecute is not consulted; the command runs with the parameter as bound, null
		/// included.
		/// </summary>
		protected override void OnTapped()
		{
			if (Command != null)
			{
				Command.Execute(CommandParameter);
			}
		}

		public static readonly BindableProperty BindableHeightProperty =
			BindableProperty.Create("BindableHeight", typeof(double), typeof(ExpandableViewCell), 0.0, BindingMode.TwoWay);

		public double BindableHeight
		{
			get => (double)GetValue(BindableHeightProperty);

			// Assigning through this setter updates Height first; a binding writes
			// BindableHeightProperty through SetValue directly, so bound changes bypass this
			// setter and leave Height unchanged.
			set
			{
				Height = value;
				SetValue(BindableHeightProperty, value);
			}
		}

		public ExpandableViewCell()
        {
            InitializeComponent();
        }
	}
}
