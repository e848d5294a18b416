/*
 * A find dialog that keeps a FindOptions object in step with its check boxes and text box and asks
 * a FindInControl for the next match. On load it starts from fresh options, tries to restore saved
 * ones from a stored XML default, then gets the search target from GetControlFind, which derived
 * dialogs override because the base version returns null. Find Next passes each match to the
 * virtual SelectObject. Clicking Close stores the options back as XML. While RefreshView copies
 * options into the controls, the _Refreshing flag makes the change handlers do nothing.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Control to process search form.
	/// </summary>
	public partial class ControlSearch : BaseForm
	{
		#region Constructors

		/// <summary>
		/// ControlSearch constructor
		/// </summary>
		public ControlSearch()
		{
			InitializeComponent();
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets or sets the Find option.
		/// </summary>
		/// <value>The search options.</value>
		public FindOptions FindOptions { get; set; }

		/// <summary>
		/// Contains object that contains control for search.
		/// </summary>
		public FindInControl FindInControl { get; set; }

		private object _CurrentSelectedObject;
		protected object CurrentSelectedObject 
		{
			get { return _CurrentSelectedObject; }
		}

		#endregion Properties
        
		#region Event Handlers

		/// <summary>
		/// When form is loaded.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// Fresh options are assigned first, so the handlers and Close have an object to write
			// to when no saved default exists or it fails to parse.
			FindOptions = new FindOptions();

			string options = DefaultManager.GetDefault("FindOptions");
			if (!String.IsNullOrEmpty(options))
			{
				// A parse failure is swallowed, leaving the fresh options and the designer's
				// control values; RefreshView runs only after a successful parse.
				try
				{
					FindOptions = (FindOptions)XmlConverter.XmlToClassObject(options, typeof(FindOptions));
					RefreshView();

				}
				catch (Exception)
				{
				}

			}

			// Runs after the options are settled and before base.OnLoad.
			FindInControl = GetControlFind();

			base.OnLoad(e);
		}

		protected virtual FindInControl GetControlFind()
		{
			return null;
		}

		/// <summary>
		/// True only inside RefreshView, so setting the controls there does not feed their values
		/// back into FindOptions one by one.
		/// </summary>
		private bool _Refreshing;

		/// <summary>
		/// RefreshView form contol.
		/// </summary>
		private void RefreshView()
		{
			_Refreshing = true;

			checkBoxMatchCase.Checked = FindOptions.MatchCase;
			checkBoxMatchWholeWord.Checked = FindOptions.MatchWholeWord;
			checkBoxSearchUp.Checked = FindOptions.SearchUp;
			// Only RegularExpression checks the box; every other search type shows as unchecked.
			checkBoxUse.Checked = FindOptions.SearchType ==  FindReplaceSearchType.RegularExpression;
			textBox1.Text = FindOptions.FindText;
			_Refreshing = false;
		}

		/// <summary>
		/// Whent checkBoxMatchCase CheckedChange
		/// </summary>
		private void checkBoxMatchCase_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
				return;

			FindOptions.MatchCase = checkBoxMatchCase.Checked;

		}

		/// <summary>
		/// Whent checkBoxMatchWholeWord CheckedChange
		/// </summary>
		private void checkBoxMatchWholeWord_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
				return;
			FindOptions.MatchWholeWord = checkBoxMatchWholeWord.Checked;
		}

		/// <summary>
		/// Whent checkBoxSearchUp CheckedChange
		/// </summary>
		private void checkBoxSearchUp_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
				return;
			FindOptions.SearchUp = checkBoxSearchUp.Checked;
		}

		/// <summary>
		/// Whent checkBoxUse CheckedChange
		/// </summary>
		private void checkBoxUse_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
				return;
			// Unchecking always gives Normal, so any other saved search type is replaced once the
			// box is toggled.
			FindOptions.SearchType = checkBoxUse.Checked ? 
				FindReplaceSearchType.RegularExpression :
				FindReplaceSearchType.Normal;
		}

		/// <summary>
		/// When bitmapButtonFindNext clicked.
		/// </summary>
		private void bitmapButtonFindNext_Click(object sender, EventArgs e)
		{
			// Empty search text ends the click with no message.
			if (String.IsNullOrEmpty(FindOptions.FindText))
				return;

			try
			{

                object nextObject = FindInControl.FindNext();

				if (nextObject == null)
				{
					// A null result means no match; the message is shown and the current selection
					// is left unchanged.
					InfoBox.ShowMessage(this, Localizable.Messages.NoMatchesFoundForThisSearchItem.Text);
					return;
				}

				SelectObject(nextObject);
			}
			catch (Exception exception)
			{
				InfoBox.ShowError(exception);
			}

		}

		/// <summary>
		/// The base version only records the match; because the method is virtual, derived dialogs
		/// can add to it.
		/// </summary>
		protected virtual void SelectObject(object nextObject)
		{
			_CurrentSelectedObject = nextObject;

		}

		/// <summary>
		/// When close button is clicked.
		/// </summary>
		private void bitmapButtonClose_Click(object sender, EventArgs e)
		{
			// Options are saved only here, which covers Esc through CancelButton but not closing
			// the window another way.
			DefaultManager.SetDefault("FindOptions", XmlConverter.ClassObjectToXml(FindOptions, null, null));
			this.Close();
		}

		/// <summary>
		/// When search input is changed.
		/// </summary>
		private void textBox1_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
				return;
			// Text is trimmed, so "  abc " is stored as "abc" and whitespace-only input becomes
			// empty, which Find Next ignores.
			FindOptions.FindText = textBox1.Text.Trim();

		}

		/// <summary>
		/// Localized strings replace the designer's text once base localization has run.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			this.collapsibleGroupBoxFindOptions.Text = Localizable.Controls.ControlSearch_collapsibleGroupBoxFindOptions_Text;
			this.checkBoxUse.Text = Localizable.Controls.ControlSearch_checkBoxUse_Text;
			this.checkBoxSearchUp.Text = Localizable.Controls.ControlSearch_checkBoxSearchUp_Text;
			this.checkBoxMatchWholeWord.Text = Localizable.Controls.ControlSearch_checkBoxMatchWholeWord_Text;
			this.checkBoxMatchCase.Text = Localizable.Controls.ControlSearch_checkBoxMatchCase_Text;
			this.bitmapButtonFindNext.Text = Localizable.Controls.ControlSearch_bitmapButtonFindNext_Text;
			this.bitmapButtonClose.Text = Localizable.Controls.ControlSearch_bitmapButtonClose_Text;
			this.labelFind.Text = Localizable.Controls.ControlSearch_labelFind_Text;
			this.Text = Localizable.Controls.ControlSearch_Text;
		}

		#endregion Event Handlers
	}
}
