/*
 * Edits one EndpointDetails instance. Setting CurrentInstance loads the flow document at the
 * instance's relative path under the current project's directory, copies that document's input
 * REST parameters onto the instance, and fills the prefix box, parameter label, method list and
 * error-handler list. After that, user edits write straight back to the instance. Prefix text goes
 * through VerifyAndSetPrefix, and the result shows in the error label. Method and handler choices
 * are assigned directly. _ModifiedByRefresh is raised while RefreshView runs, so the change events
 * fired while the controls are filled do not write back.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Server;

namespace Selmerel.TransferFlowUI
{
	public partial class EndpointDetailEditorControl : UserControl
	{
		private EndpointDetails _CurrentInstance;

		private bool _ModifiedByRefresh;

		public ApiPathChanged OnApiPathChnaged;

		public EndpointDetails CurrentInstance
		{
			get
			{
				return _CurrentInstance;
			}
			set
			{
				_CurrentInstance = value;

				// A null value is stored, but the controls keep showing the previous endpoint.
				if (_CurrentInstance is not null)
				{
					RefreshView();
				}
			}
		}

		public IArchive Archive => JaldaLinContext.ProjectController.GetArchive();

		public EndpointDetailEditorControl()
		{
			InitializeComponent();
			labelError.Text = "";
			enumComboBoxRestMethod.EnumType = typeof(RestMethod);
			// The filter holds every RestMethod value, so all of them are offered.
			enumComboBoxRestMethod.EnumFilter = EnumProcessor.GetAllValues(typeof(RestMethod)).ToList<object>();
		}

		private void RefreshView()
		{
			_ModifiedByRefresh = true;

			string projectPath = JaldaLinContext.ProjectController.CurrentProjectPath;
			string repositorypath = FilePath.GetDirectoryName(projectPath, true);
			// FlowPath is relative to the directory that holds the project file.
			string fullPath = FilePath.Combine(repositorypath, _CurrentInstance.FlowPath.RelativePath);
			var dataFlow = (RDataflowDocument)Archive.LoadFlowDocument(fullPath);
			// Both casts require the loaded document to be an RDataflowDocument whose input item
			// is a DataflowItemDataRestOpenApi; otherwise an InvalidCastException is thrown.
			CurrentInstance.Parameters = ((DataflowItemDataRestOpenApi)dataFlow.GetInputItem()).RestParameters;
           textBoxApiPathPrefix.Text = CurrentInstance.ApiPath.Prefix;
			labelParameters.Text = RestApiHelper.JoinPath(false, CurrentInstance.ApiPath.Parameters, CurrentInstance.ApiPath.QueryParameters);

			// Called explicitly because TextChanged is ignored during refresh, so the error label
			// must be set here for the loaded prefix.
			UpdatePrefixAndSetError(CurrentInstance.ApiPath.Prefix);

			enumComboBoxRestMethod.CurrentEnumValue=CurrentInstance.RestMethod;
			// The list is rebuilt before the selection, because SelectedItem can only pick an
			// entry already in Items.
			FillErrorHandlers();

			// A null handler name selects the localized default handler name instead.
			comboBoxErrorHandler.SelectedItem = CurrentInstance.ErrorHanlderName??Localizable.Strings.DefaultRestErrorHandler;

			_ModifiedByRefresh = false;
		}

		private void textBoxApiPath_TextChanged(object sender, EventArgs e)
		{
           if (_ModifiedByRefresh)
			{
				return;
			}

			// Validation runs on the UI thread, so each change is applied in the order typed.
			UpdatePrefixAndSetError(textBoxApiPathPrefix.Text);
		}

		public delegate void ApiPathChanged(string path);

		private void enumComboBoxRestMethod_SelectedIndexChanged(object sender, EventArgs e)
		{

			if (_ModifiedByRefresh || CurrentInstance == null)
			{
				return;
			}

          CurrentInstance.RestMethod = (RestMethod)enumComboBoxRestMethod.CurrentEnumValue;

		}
		
		private void FillErrorHandlers()
		{
			var handlers =( Archive as LorlaviaArchive).RestEndpointErrorHandlers.Select(i=>i.Name);

			comboBoxErrorHandler.Items.Clear();
			handlers.ForEach(h => comboBoxErrorHandler.Items.Add(h));
		}

		private void UpdatePrefixAndSetError(string prefix)
		{
			try
			{
				if (CurrentInstance == null)
				{
					// Thrown only so the catch below shows the message in red.
					throw new Exception("No endpoint selected yet.");
				}

				CurrentInstance.VerifyAndSetPrefix(prefix);
				SetErrorMessage("No Errors.", Color.Green);
			}
			catch (Exception ex)
			{
				SetErrorMessage(ex.Message, Color.Red);
			}
		}

		private delegate void SetErrorMessageDelegate(string msg, Color color);

		private void SetErrorMessage(string message, Color color)
		{
			// Marshals the label update onto the control's UI thread when called from another
			// thread.
			if (this.InvokeRequired)
			{
				var setterMethod = new SetErrorMessageDelegate(SetErrorMessage);
				this.Invoke(setterMethod, new object[] { message, color });
			}
			else
			{
				labelError.Text = message;
				labelError.ForeColor = color;
			}
		}

		private void comboBoxErrorHandler_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}
			
			CurrentInstance.ErrorHanlderName= comboBoxErrorHandler.SelectedItem.ToString();
		}
	}
}
