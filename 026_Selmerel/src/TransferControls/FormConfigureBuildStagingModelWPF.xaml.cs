/*
 * Provides a dialog that configures how a staging model is built from a data model diagram. Only
 * flow document actions for entity tables with at least one primary key field are offered for
 * selection. A StagingAreaDetailsControlWPF is created before InitializeComponent and placed in
 * grid row 2 once the window loads. OK validates the entity selection, staging area name, database
 * and schema settings in order. On success it copies the control's BuilderOptions and the selected
 * action names into Options and closes with a true result.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for FormConfigureBuildStagingModelWPF.xaml
    /// </summary>
    public partial class FormConfigureBuildStagingModelWPF : OKCancelDialogFormWPF
    {
		private StagingAreaDetailsControlWPF stagingAreaDetailsControl2;
		public DataModelStagingModelBuilderOptions Options
    {
        get; set;
    }

		public FormConfigureBuildStagingModelWPF(DiagramViewDataModelGeneralWpf dataFlowView,
			DataModelStagingModelBuilderOptions options)
		{
			// The cast throws if the diagram's data model does not implement
			// IContainsFlowDocument.
			var flowDocument = ((IContainsFlowDocument)dataFlowView.DataModel).FlowDocument;
			Options = options;
			stagingAreaDetailsControl2 = new StagingAreaDetailsControlWPF(options, dataFlowView);
			InitializeComponent();

			_entitySelectControl.Actions = flowDocument.Actions.Where(ContainsPK).ToList();
            Loaded += FormConfigureBuildStagingModelWPF_Loaded;
		}

        private void FormConfigureBuildStagingModelWPF_Loaded(object sender, RoutedEventArgs args)
        {
            container.Children.Add(stagingAreaDetailsControl2);
            Grid.SetRow(stagingAreaDetailsControl2, 2);
        }

        /// <summary>
        /// Tables without any primary key field, and actions that are not entity tables, are left
        /// out of the entity list.
        /// </summary>
        private bool ContainsPK(FlowDocumentItemAction action)
		{
			if (action.ItemData is DataModelItemDataEntityTable table)
			{
				return table.DbFields.Any(field => field.IsPrimaryKey);
			}

			return false;
		}

		protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            Options = stagingAreaDetailsControl2.BuilderOptions;

            if (!VerifyOptions())
            {
                // On failed validation the method returns before Close, leaving the settings open
                // for correction.
                DialogResult = null;
                return;
            }

            Options = stagingAreaDetailsControl2.BuilderOptions;

            Options.SelectedActionNames = _entitySelectControl.SelectedActions;
            DialogResult = true;
	        Close();
        }

        /// <summary>
        /// Each check throws a StagingAreaException with a localized message. The catch takes any
        /// exception, including ones raised by the Verify calls, shows its message and reports
        /// failure.
        /// </summary>
        private bool VerifyOptions()
        {
            var options = stagingAreaDetailsControl2.BuilderOptions;
            var context = new VerificationContext();

            try
            {
                if (!_entitySelectControl.OkToProceed())
                    throw new StagingAreaException(Localizable.Messages.AtLeastOneEntityMustBeSelected.Text);

                if (string.IsNullOrEmpty(options.StagingAreaName) || string.IsNullOrWhiteSpace(options.StagingAreaName))
                    throw new StagingAreaException(Localizable.Messages.PleaseProvideAStagingAreaName.Text);

                if (!Common.IsValidName(options.StagingAreaName, false))
                    throw new StagingAreaException(Localizable.Messages.StagingAreaNameIsNotValid.Text);
               
                if (options.SaJobType != SAJobType.NoDatabase && string.IsNullOrEmpty(options.DbInfo.Database))
                    throw new StagingAreaException(Localizable.Messages.DatabaseInfoNotSet.Text);
              
                // VerifyStagingDb runs before the job type test, so it runs for every job type,
                // but its result can fail validation only when a database is used.
                if (!VerifyStagingDb(context) && options.SaJobType != SAJobType.NoDatabase)
                    throw new StagingAreaException(Localizable.Messages.StagingAreaDatabaseIsNotValid.Text);
                
                if (options.DbInfo.DataProvider == DataProviderType.Oracle && string.IsNullOrEmpty(options.StagingAreaSchema))
                    throw new StagingAreaException(Localizable.Messages.OracleRequiresSchema.Text);

                if (options.OverwriteSchema && string.IsNullOrEmpty(options.StagingAreaSchema))
                    throw new StagingAreaException(Localizable.Messages.StagingAreaSchemaCanNotBeNull.Text);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Collects messages from verifying both DbInfo objects into one context. The database
        /// counts as invalid if any of them is an error.
        /// </summary>
        private bool VerifyStagingDb(VerificationContext context)
        {
            stagingAreaDetailsControl2.BuilderOptions.DbInfo.Verify(context, true);

            Options.DbInfo.Verify(context, true);

            if (context.AllMessages.Any(msg => msg.MessageType == MessageType.Error))
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Carries a localized validation message from VerifyOptions to the error box shown to the
    /// user.
    /// </summary>
    public class StagingAreaException : Exception
    {
        public StagingAreaException(string message) : base(message) { }
    }
}
