/*
 * Wraps a single ATL command and inserts it into the selected dataprep document through a fresh
 * auxiliary editor controller. DepositTransaction runs a fixed sequence inside Execute. Execute
 * flags the main controller as adding a command for the duration of that sequence and rethrows any
 * failure as AtlException.
 */
using System;
using Selmerel.IDE;
using Selmerel.Parsers.Atl;


namespace Selmerel.TransferFlowUI.Atl.Toolbar
{
	public class AtlCommandControlBaseDecorator
	{
		private DocumentWindowDataprepWPF DocumentWindowDataprepWPF =>
			IdeManager.Instance.SelectedDocument as DocumentWindowDataprepWPF;

		private AtlCommandEditorController Controller =>
			DocumentWindowDataprepWPF?.AtlCommandEditorController;

		private AtlCommandEditorController AuxController =>
			DocumentWindowDataprepWPF?.AuxAtlCommandEditorController;

		/// <summary>
		/// Replaced through SetCommand, which returns this so callers can chain
		/// SetCommand(...).DepositTransaction().
		/// </summary>
		private AtlCommand Command { get; set; }

		public AtlCommandControlBaseDecorator(AtlCommand atlCommand)
		{
			Command = atlCommand;
		}

		public void DepositTransaction()
		{
			// Builds the auxiliary controller from the main one, detaches its undo manager and
			// document observers, and attaches only the main panel. It then deposits the command
			// and restores the undo manager and observers, so during the insertion itself only the
			// main panel observes.
			Execute(() =>
			{
				InitializeAuxAtlCommandEditorController();

				RemoveUndoManagerFromObservers();
				RemoveObserversFromDocument();
				AddOnlyMainPanelAsObserver();
				DepositTransactionCommand();
				InitializeAndAddObservers();
			});
		}

		private void Execute(Action action)
		{
			// Returns silently when no controller or dataprep document is selected. The finally
			// resets IsCommandBeingAdded even when the action throws.
			if (Controller == null || DocumentWindowDataprepWPF == null)
			{
				return;
			}

			try
			{
				Controller.IsCommandBeingAdded = true;

				action.Invoke();
			}
			catch (Exception ex)
			{
				throw new AtlException(ex.Message, ex);
			}
			finally
			{
				Controller.IsCommandBeingAdded = false;
			}
		}

		public AtlCommandControlBaseDecorator SetCommand(AtlCommand command)
		{
			Command = command;
			return this;
		}

		private void InitializeAuxAtlCommandEditorController()
		{
			if (DocumentWindowDataprepWPF == null)
			{
				return;
			}

			// Each deposit replaces the document's auxiliary controller with a new one built from
			// the main controller.
			DocumentWindowDataprepWPF.AuxAtlCommandEditorController = new AtlCommandEditorController(Controller);
		}

		private void RemoveUndoManagerFromObservers()
		{
			AuxController?.RemoveUndoManagerFromObservers();
		}

		private void RemoveObserversFromDocument()
		{
			AuxController?.RemoveObserversFromDocument();
		}

		private void AddOnlyMainPanelAsObserver()
		{
			AuxController?.AddOnlyMainPanelAsObserver();
		}

		private void DepositTransactionCommand()
		{
			AuxController?.DepositTransaction(Command, -1);
		}

		private void InitializeAndAddObservers()
		{
			AuxController?.AddUndoManagerToObservers();
			AuxController?.InitializeAndAddObservers();
		}
	}
}
