/*
 * Builds the data-quality rule pages. The base page docks one ValidationRulesControl. Each time
 * the transfer setting changes, it runs the inherited handling and then the virtual
 * PopulateValidationRules hook. The destination and source subclasses fill that hook from their
 * side of the setting: they give the control an interpreter created by that layout and that
 * layout's ValidationRules collection.
 */
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;

using Selmerel.Core;
using Selmerel.Transfer;
using QuaneniaSoftware.UIStudio;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
	public class WizardPageValidationRulesBase : WizardPageBase
    {
		protected ValidationRulesControl validationRulesControl;

		public WizardPageValidationRulesBase()
        {
            InitializeComponent();
        }

        protected override void OnSettingChanged()
        {
            base.OnSettingChanged();

            PopulateValidationRules();
		}

		/// <summary>
		/// Empty here, so the base page leaves the control unbound. Subclasses choose which layout
		/// supplies the interpreter and the rules.
		/// </summary>
		protected virtual void PopulateValidationRules()
		{ }

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.validationRulesControl = new ValidationRulesControl();
			// 
			// validationRulesControl
			// 
			this.validationRulesControl.AllowSkinning = true;
			this.validationRulesControl.BackColor = SystemColors.Window;
			this.validationRulesControl.Dock = DockStyle.Fill;
			this.validationRulesControl.Location = new Point(0, 0);
			this.validationRulesControl.Name = "validationRulesControl";
			this.validationRulesControl.Size = new Size(680, 241);
			this.validationRulesControl.TabIndex = 6;
			// 
			// WizardPageValidationRulesBase
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.Controls.Add(this.validationRulesControl);
			this.Name = "WizardPageValidationRules";
			this.ResumeLayout(false);
		}
	}

	[PageProperties(ImageName = "Rules16", Title = "Destination Data Quality Rules", Tooltip = "Add or edit destination data quality rules.")]
	public class WizardPageValidationRulesDestination : WizardPageValidationRulesBase
	{
		public override List<BarCommandLink> GetPageCommands()
		{
			// Appends three preview commands to whatever the base page supplies: destination data,
			// destination statistics and destination data-quality statistics.
			var commands = base.GetPageCommands();
			commands.Add(CreatePreviewCommand(typeof(PreviewCommandShowDestination)));
			commands.Add(CreatePreviewCommand(typeof(PreviewCommandShowDestinationStatistics)));
			commands.Add(CreatePreviewCommand(typeof(PreviewCommandShowDestinationDataQualityStatistics)));
			return commands;
		}

		protected override void PopulateValidationRules()
		{
			validationRulesControl.Interpreter = Setting.Destination.CreateValidationRulesInterpreter();
			validationRulesControl.RuleList = Setting.Destination.ValidationRules;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// validationRulesControl
			// 
			this.validationRulesControl.Size = new Size(705, 372);
			// 
			// WizardPageValidationRulesDestination
			// 
			this.AutoScaleDimensions = new SizeF(8F, 16F);
			this.Name = "WizardPageValidationRulesDestination";
			this.ResumeLayout(false);
		}
	}

	[PageProperties(ImageName = "Rules16", Title = "Source Data Quality Rules", Tooltip = "Add or edit source data quality rules.")]
	public class WizardPageValidationRulesSource : WizardPageValidationRulesBase
	{
		public override List<BarCommandLink> GetPageCommands()
		{
			// The source page adds no preview commands of its own.
			var commands = base.GetPageCommands();
			return commands;
		}

		protected override void PopulateValidationRules()
		{
			validationRulesControl.Interpreter = Setting.Source.CreateValidationRulesInterpreter();
			validationRulesControl.RuleList = Setting.Source.ValidationRules;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// validationRulesControl
			// 
			this.validationRulesControl.Size = new Size(705, 372);
			// 
			// WizardPageValidationRulesSource
			// 
			this.AutoScaleDimensions = new SizeF(8F, 16F);
			this.Name = "WizardPageValidationRulesSource";
			this.ResumeLayout(false);
		}
	}
}
