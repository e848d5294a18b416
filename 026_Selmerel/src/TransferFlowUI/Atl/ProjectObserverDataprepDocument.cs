/*
 * Keeps the selected dataprep document in step with project events (project change, move, rename,
 * add, delete, exclude and closing). The document, editor, controller and query-control properties
 * are looked up again on every access, so each handler acts on whichever window is selected at
 * that moment. Most events call RefreshDependenciesForEnabledEditor, which recompiles the script
 * and pushes the resulting command infos to the command editor controller on a background task. A
 * single-slot semaphore makes these refreshes run one at a time, and a token source cancels
 * pending ones on disposal. Adding a .Dp item can re-enable a disabled editor; excluding one
 * disables it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.AtlEditor;

namespace Selmerel.TransferFlowUI.Atl
{
	public class ProjectObserverDataprepDocument : ProjectObserverBase
	{
		/// <summary>
		/// Cancelled in Dispose; the semaphore wait and each step of the background refresh check
		/// it, so pending refreshes stop at their next check.
		/// </summary>
		private readonly CancellationTokenSource _cts = new();

		/// <summary>
		/// Initial and maximum count of 1, so a burst of project events queues compiles one after
		/// another instead of running them in parallel.
		/// </summary>
		private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

		/// <summary>
		/// Last project passed to ProjectChanged; while it is null, IsDocumentPartOfProject is
		/// false for every document.
		/// </summary>
		private Project _project;

		/// <summary>
		/// Null whenever the selected document is not a dataprep window, which makes every
		/// dependent property below null as well.
		/// </summary>
		private DocumentWindowDataprepWPF DocumentWindowDataprepWPF =>
			IdeManager.Instance.SelectedDocument as DocumentWindowDataprepWPF;

		private AtlEditorManagerWPF AtlEditorManager => DocumentWindowDataprepWPF?.AtlEditorManager;
		private AtlCommandEditorController CommandEditorController => DocumentWindowDataprepWPF?.AtlCommandEditorController;
		private AtlQueryControlWPF AtlQueryControl => DocumentWindowDataprepWPF?.AtlControl;

		/// <summary>
		/// Null when no dataprep control is selected, so callers compare against true or false
		/// explicitly and null matches neither.
		/// </summary>
		private bool? IsEditorEnabled => AtlQueryControl?.Editor.IsEnabled;

		public override void ProjectChanged(Project newProject)
		{
			// A null project skips the refresh but still clears the stored project.
			if (newProject is not null)
			{
				RefreshSelectedDocument();
			}
			_project = newProject;
		}

		public override bool Moved(ProjectItem item, ProjectItemFolder container, ProjectItemFolder previousContainer)
		{
			RefreshDependenciesForEnabledEditor();
			return true;
		}

		public override bool Renamed(ProjectItem item, ProjectItemFolder container, string previousName)
		{
			RefreshDependenciesForEnabledEditor();
			return true;
		}

		public override bool Added(ProjectItem[] items, ProjectItemFolder container)
		{
			// Re-enables the editor only if it is currently disabled and the document's own file
			// is reported as part of the current project; a missing shared-items provider counts
			// as not in the project.
			void ToggleEnabledInEditorForFalse()
			{
				if (DocumentWindowDataprepWPF is null)
				{
					return;
				}

				bool isFileInProject = JaldaLinContext.ProjectController.GetProjectContext()
					.AtlSharedItemsProvider?.IsFileInCurrentProject(DocumentWindowDataprepWPF.FilePath) ?? false;

				if (IsEditorEnabled is not false || !isFileInProject)
				{
					return;
				}

				if (AtlQueryControl is not null)
				{
					AtlQueryControl.Editor.IsEnabled = true;
				}
			}

			// An empty batch returns without a refresh; otherwise only the first item decides
			// whether the editor may be re-enabled.
			if (items.Length == 0)
			{
				return true;
			}

			RefreshDependenciesForEnabledEditor();

			if (IsDocumentADataPrepArtifact(items[0]))
			{
				ToggleEnabledInEditorForFalse();
			}

			return true;
		}

		public override bool Deleted(ProjectItem[] items, ProjectItemFolder container)
		{
			RefreshDependenciesForEnabledEditor();
			return true;
		}

		private void UpdateScriptPanelErrorStates()
		{
			AtlEditorManager?.Compile();

			AtlScriptInfo scriptInfo = AtlEditorManager?.ScriptInfo;
			IDataObject variableData = scriptInfo?.Script.VariableData;
			var commandInfos = scriptInfo?.Script.CommandInfos ?? new();
			var commands = scriptInfo?.Script.Commands ?? new List<AtlCommand>();
			CommandEditorController?.UpdateDataPrepUiCommandInfoList(commandInfos, commands, variableData);
		}

		public override bool Excluded(ProjectItem[] items, ProjectItemFolder container)
		{
			// Does nothing if there is no control or the editor is already disabled; otherwise
			// disables it and also turns navigation off when it is on.
			void ToggleEnabledInEditorForTrue()
			{
				if (AtlQueryControl is null)
				{
					return;
				}

				if (IsEditorEnabled is false)
				{
					return;
				}

				AtlQueryControl.Editor.IsEnabled = false;

				if (AtlQueryControl.Editor is AtlEditorWPF { IsNavigationOn: true })
				{
					AtlQueryControl.Editor.ToggleNavigation();
				}
			}

			if (items.Length == 0)
			{
				return true;
			}

			RefreshDependenciesForEnabledEditor();

			if (IsDocumentADataPrepArtifact(items[0]))
			{
				ToggleEnabledInEditorForTrue();
			}

			return true;
		}

		/// <summary>
		/// string.EndsWith(string) compares case-sensitively under the current culture, so a name
		/// ending in ".dp" does not match.
		/// </summary>
		private bool IsDocumentADataPrepArtifact(ProjectItem item)
		{
			return item.Name.EndsWith(".Dp");
		}

		private bool IsDocumentPartOfProject(DocumentWindowDataprepWPF doc)
		{
			return _project?.FindItem(doc.FilePath) is not null;
		}

		public override bool ProjectClosing()
		{
			return CloseProjectRelatedDPs();
		}

		private bool CloseProjectRelatedDPs()
		{
			// All stops at the first document whose close returns false, so later documents stay
			// open and ProjectClosing reports false.
			return IdeManager.Instance
				.GetDocuments(typeof(DocumentWindowDataprepWPF).Name, true)
				.Cast<DocumentWindowDataprepWPF>()
				.Where(IsDocumentPartOfProject)
				.All(document => document.CloseDataprepDocument());
		}

		private void RefreshSelectedDocument()
		{
			var control = AtlQueryControl;

			if (control is null)
			{
				return;
			}

			// Runs on the UI thread. The enabled state is set before
			// RefreshDependenciesForEnabledEditor so its check sees the new value, and editor
			// events are subscribed only when the editor ends up enabled.
			control.InvokeOnUiThreadIfRequired(() =>
			{
				if (DocumentWindowDataprepWPF != null)
				{
					AtlQueryControl?.SetControlProperties(DocumentWindowDataprepWPF);
				}

				AtlQueryControl?.SetEditorEnabledState();
				DocumentWindowDataprepWPF?.BuildAndAssignEditorController();
				DocumentWindowDataprepWPF?.AtlCommandEditorController?.InitializeAndAddObservers();
				RefreshDependenciesForEnabledEditor();

				bool? editorIsEnabled = IsEditorEnabled;

				if (editorIsEnabled is true)
				{
					AtlQueryControl?.SubscribeEventsOnEditor();
				}
			});
		}

		private void RefreshDependenciesForEnabledEditor()
		{
			// Returns immediately, before any work, when the editor is disabled or absent.
			if (IsEditorEnabled != true)
			{
				return;
			}

			// Fire-and-forget: the caller does not wait. The finally releases the semaphore even
			// when the compile throws, and every exception caught here, including one from a
			// cancelled wait, goes to the output window instead of being rethrown.
			_ = Task.Run(async () =>
			{
				try
				{
					await _semaphore.WaitAsync(_cts.Token);
					try
					{
						await UpdateScriptPanelErrorStatesAsync();
					}
					finally
					{
						_semaphore.Release();
					}
				}
				catch (Exception ex)
				{
					IdeManager.Instance.OutputWindow?.Add(
						Localizable.Strings.DataPreparation,
						ex.Message,
						new TraceItem(ex.Message, TraceSeverity.Error),
						TraceSeverity.Error);
				}
			}, _cts.Token);
		}

		private async Task UpdateScriptPanelErrorStatesAsync()
		{
			try
			{
				// Cancellation is checked before compiling, before reading the script and before
				// updating the controller. A missing script yields empty command lists and null
				// variable data, and cancellation ends quietly.
				await Task.Run(() =>
				{
					_cts.Token.ThrowIfCancellationRequested();

					AtlEditorManager?.Compile();

					_cts.Token.ThrowIfCancellationRequested();

					AtlScriptInfo scriptInfo = AtlEditorManager?.ScriptInfo;
					IDataObject variableData = scriptInfo?.Script.VariableData;
					List<AtlCommandInfo> commandInfos = scriptInfo?.Script.CommandInfos ?? new();
					IReadOnlyList<AtlCommand> commands = scriptInfo?.Script.Commands ?? new List<AtlCommand>();

					_cts.Token.ThrowIfCancellationRequested();

					CommandEditorController?.UpdateDataPrepUiCommandInfoList(commandInfos, commands, variableData);

				}, _cts.Token);
			}
			catch (OperationCanceledException)
			{
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Cancelling before disposal lets tasks that watch the token stop, and only then
				// are the token source and the semaphore freed.
				_cts.Cancel();
				_cts.Dispose();
				_semaphore.Dispose();
			}

			base.Dispose(disposing);
		}
	}
}
