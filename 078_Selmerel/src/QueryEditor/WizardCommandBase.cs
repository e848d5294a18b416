using Selmerel.IDE;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Base class for Wizard command objects.
	/// </summary>
	public abstract class WizardCommandBase : CommandBase
	{
		/// <summary>
		/// Initializes a new instance of the WizardCommandBase class.
		/// </summary>
		protected WizardCommandBase() : base()
		{
			// Subclasses that belong elsewhere overwrite this category in their own constructors.
			Category = "Wizard";
		}

		/// <summary>
		/// Returns a flag indicating if the selected document window is a Wizard or not.
		/// </summary>
		protected bool SelectedWindowIsWizard
		{
			get
			{
                // Only transfer documents count as wizards here.
                return (IdeManager.SelectedDocument is DocumentWindowTransfer);
            }
		}

		/// <summary>
		/// Gets a value indicating if the command is currently enabled.
		/// </summary>
		public override bool Enabled
		{
			get
			{
                // Short-circuit evaluation keeps WizardDocument non-null when the lock flag is
                // read. A locked setting disables the command.
                return (this.SelectedWindowIsWizard &&
                        !this.WizardDocument.Setting.WorkingVariables.IsSettingLocked);
            }
		}

        /// <summary>
        /// Returns the active Wizard document.
        /// </summary>
        public DocumentWindowTransfer WizardDocument
        {
            get
            {
                // Returns null for any other kind of document, so callers must check.
                if (this.SelectedWindowIsWizard)
                    return this.IdeManager.SelectedDocument as DocumentWindowTransfer;
                return null;
            }
        }
	}
}
