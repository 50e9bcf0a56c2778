/*
 * List cell that runs a bindable command when tapped, passing a bindable parameter; both
 * properties bind two-way by default and their change callbacks do nothing.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Abfallratgeber.Core.Pages.Base
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ClickableViewCell : ViewCell
	{
		/// <summary>
		/// Defaults to null, so taps do nothing until a command is bound.
		/// </summary>
		public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command",
			typeof(ICommand), typeof(ClickableViewCell), null, BindingMode.TwoWay, null,
			OnCommandPropertyChanged);

		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
			"CommandParameter", typeof(object), typeof(ClickableViewCell), null, BindingMode.TwoWay,
			null,
			OnCommandParameterPropertyChanged);

		public ClickableViewCell()
		{
			InitializeComponent();
		}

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
		/// With no command bound a tap is ignored; otherwise the command runs with the current
		/// parameter, null included, and CanExecute is not checked first.
		/// </summary>
		protected override void OnTapped()
		{
			if (Command != null)
			{
				Command.Execute(CommandParameter);
			}
		}
	}
}
