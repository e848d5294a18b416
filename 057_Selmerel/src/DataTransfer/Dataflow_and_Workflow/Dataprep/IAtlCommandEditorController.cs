/*
 * Declares the controller behind the dataprep command editor. Commands arrive as transactions or
 * ATL commands at an optional index, and the UI command list is rebuilt from parsed infos and
 * commands. Current, Previous and Next plus CurrentCommandIndex track the cursor in that list.
 * InitializeAndAddObservers and RemoveObserversFromDocument attach and detach document observers.
 * SetShouldProcessTransaction together with the CanTransactionBeProcessed event gates transaction
 * processing.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Parsers.Atl;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep
{
    public interface IAtlCommandEditorController
    {
        /// <summary>
        /// Index defaults to -1 when the caller gives no position.
        /// </summary>
        void DepositTransaction(DocumentTransactionBase transaction, int index = -1);
        void DepositTransaction(AtlCommand command, int index = -1);
        /// <summary>
        /// Variable data is optional and defaults to null.
        /// </summary>
        void UpdateDataPrepUiCommandInfoList(IEnumerable<AtlCommandInfo> commandInfos, IEnumerable<AtlCommand> commands, IDataObject variableData = null);
        void SetShouldProcessTransaction(bool shouldProcessTransaction);
        event EventHandler<bool> CanTransactionBeProcessed;
        string GetCommandsTextTillCurrent();
        void InitializeAndAddObservers();
        void RemoveObserversFromDocument();
        ObservableCollection<DataPrepUICommandInfo> UICommandList { get; }
        DataPrepUICommandInfo Current { get; set; }
        DataPrepUICommandInfo Next { get; }
        DataPrepUICommandInfo Previous { get; }
        bool IsNoCommandsPresent();
        int CurrentCommandIndex { get; }

        /// <summary>
        /// Adds a dataprep initialization message to the chat
        /// </summary>
        void AddDataPrepInitialMessage();
    }
}
