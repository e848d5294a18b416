/*
 * Toolbar combo box of grid zoom levels. It fills fixed percentage presets plus zoom-in and
 * zoom-out entries, starts at "100%", and carries the command given to its constructor, which
 * AtlCommandZoomCustom passes as itself.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;

namespace Selmerel.TransferFlowUI.Atl.Toolbar
{
	public class AtlGridZoomComboBox : UiBarComboBoxCommand, IToolBarButton, IToolbarButtonBase
	{
		private static readonly string Zoom = Localizable.Strings.Zoom;
		/// <summary>
		/// Public so AtlCommandZoomCustom can tell these entries, which are actions, apart from
		/// percentages.
		/// </summary>
		public static readonly string ZoomIn = Localizable.Strings.ZoomIn;
		public static readonly string ZoomOut = Localizable.Strings.ZoomOut;

		public AtlGridZoomComboBox(Core.ICommand command)
			: base("Diagram", "CustomZoom", Zoom, -1)
		{
			Command = command;
			CustomInitialization();
		}

		private void CustomInitialization()
		{
			FillItems();
			ConfigureControlValues();
		}

		private void ConfigureControlValues()
		{
			Width = 68;
			DropDownWidth = 150;
			ControlValue = $"{100}{"%"}";
		}

		public override Core.ICommand Command { get; set; }

		#region IToolBarButton Interface Implementation

		/// <summary>
		/// Explicit implementation that forwards to the public Command property, so both views
		/// share one value.
		/// </summary>
		Core.ICommand IToolBarButton.Command
		{
			get
			{
				return Command;
			}
			set
			{
				Command = value;
			}
		}

		/// <summary>
		/// Always enables the control, while SetChecked below does nothing.
		/// </summary>
		void IToolBarButton.SetEnabled()
		{
			Enabled = true;
		}

		void IToolBarButton.SetChecked()
		{
		}

		#endregion

		private void FillItems()
		{
			// Each preset must be a number followed by "%", because AtlCommandZoomCustom parses
			// the text before the "%" and looks up "100%" as its default.
			var items = new[]
			{
				"25%",
				"50%",
				"75%",
				"100%",
				"150%",
				"200%",
				"300%",
				ZoomIn,
				ZoomOut,
			};

			Items.AddRange(items);
		}
	}
}
