using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls;

/// <summary>
/// The standard combo control which will be used in the sense that this will be the skin of the control
/// that is displayed to the user.
/// </summary>
public class ComboControl : ComboBox
{
	/// <summary>
	/// The auto complete mode for the combobox, this holds the condition that will indicate how auto complete
	/// will be handled.
	/// </summary>
	AutoCompleteMode autoCompleteMode;

	private IContainer components = null;

	/// <summary>
	/// The combocontrol's constructor method that will take care of initialising the combocontrol.
	/// </summary>
	public ComboControl()
	{
		// Sets a fixed drop-down list with suggest-mode auto-complete over the items, and keeps
		// the items sorted.
		InitializeComponent();

		PreviewKeyDown += ComboControl_PreviewKeydown;
	}

	/// <summary>
	/// This event is fired whenever a key press is made in the combo box. This is primarily being used to check for
	/// for key combination inputs that will then enable the user to use the 'Select all' shortcut. Otherwise this is standard
	/// dwell procedure by taking the keydown event.
	/// </summary>
	/// <param name="sender">The control that has fired the event.</param>
	/// <param name="e">The key args on the event that has been fired.</param>
	private void ComboControl_PreviewKeydown(object sender, PreviewKeyDownEventArgs e)
	{

		var keypressed = false;


		// KeyData must equal exactly Ctrl+A, so combinations with Shift or Alt do not match.
		if (e.KeyData == (Keys.A | Keys.Control))
		{

			keypressed = true;

			// The saved mode lives only for this handler call and is put back before it returns.
			autoCompleteMode = AutoCompleteMode;

			// Auto-complete is off only for the SelectAll call below.
			AutoCompleteMode = AutoCompleteMode.None;

			SelectAll();
		}

		// True only when the Ctrl+A branch above ran.
		if (keypressed)
		{

			AutoCompleteMode = autoCompleteMode;

			keypressed = false;
		}
	}

	/// <summary>
	/// The dispose method for the combocontrol, ensuring that the control is disposed of correctly
	/// once it has been closed and needs to be removed from processing.
	/// </summary>
	/// <param name="disposing">Whether or not to dispose of the control.</param>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
				components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// This defines the initialising behaviour of the combocontrol, this will setup some early configuration
	/// that is specific to the combocontrol being utilised in this scenario.
	/// </summary>
	private void InitializeComponent()
	{
		DropDownStyle = ComboBoxStyle.DropDownList;
		AutoCompleteSource = AutoCompleteSource.ListItems;
		AutoCompleteMode = AutoCompleteMode.Suggest;
		Sorted = true;
	}
}
