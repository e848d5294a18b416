/*
 * Provides the shared base for server-side processors that mirror a database row, and checks that
 * a flow file is usable by an event listener. ActiveProcessorBase exposes Id, UpdateDtTm and
 * IsActive straight from the wrapped row. It writes Status and ErrorInfo back to the table its
 * subclass names, through one cached UPDATE command. The verification extensions first check the
 * path and file type, then load the flow document and inspect its first source action. They
 * collect findings into a VerificationMessageList instead of throwing.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Selmerel.Transfer;

public abstract class ActiveProcessorBase<T> : DisposableBase, IActiveProcessor, INamed where T : PersistableTableBase
{
    protected readonly IServerComponentHost Host;

    /// <summary>
    /// The persisted row this processor runs for. Id, UpdateDtTm and IsActive read through to it,
    /// so it must be set before any of them is used.
    /// </summary>
    public T Processor;

    protected ActiveProcessorBase(IServerComponentHost host)
    {
        Host = host;
    }

    public string Status { get; set; }

    protected abstract string TableName { get; }

    private System.Data.Common.DbCommand _UpdateStatusCommand;

    [System.Xml.Serialization.XmlIgnore]
    private System.Data.Common.DbCommand UpdateStatusCommand
    {
        // Built on first use and then reused; only the parameter values and the connection change
        // between calls.
        get { return (_UpdateStatusCommand ?? (_UpdateStatusCommand = CreateUpdateStatusCommand(TableName))); }
    }

    public DateTime LastStatusUpdate { get; set; }

    public ErrorInfo ErrorInfo { get; set; }

    public long Id
    {
        get { return Processor.Id; }
    }

    public virtual DateTime UpdateDtTm
    {
        get { return Processor.UpdateDtTm; }
    }

    public bool IsActive
    {
        get { return Processor.IsActive; }
    }

    /// <summary>
    /// Parameter indexes 0, 1 and 2 must follow the order Status, ErrorInfo, Id in which
    /// CreateUpdateStatusCommand adds them. A null ErrorInfo writes a database null; otherwise its
    /// XML form is written. LastStatusUpdate records the local UTC time and is set only after the
    /// update returns, so if the command throws it keeps its old value.
    /// </summary>
    public void UpdateStatus()
    {
        using (var conn = Host.CreateAndOpenConnection(HostConnectionUsage.Sequential))
        {
            var provider = Host.Provider;
            var command = UpdateStatusCommand;
            provider.SetParameterValue(command, 0, Status);
            provider.SetParameterValue(command, 1, ErrorInfo == null ? null : ErrorInfo.ClassObjectToXml());
            provider.SetParameterValue(command, 2, Id);
            // The cached command is bound to the connection opened for this call, which is closed
            // when the using block ends.
            command.Connection = (System.Data.Common.DbConnection)conn;
            Host.DbInfo.GetProvider().ExecuteNonQuery(command);
        }
        LastStatusUpdate = DateTime.UtcNow;
    }

    public virtual void Stop()
    {
    }

    public void AssignToServer(string serverName)
    {
    }

    public void ReleaseForFailover()
    {
    }

    public string Name { get; set; }


    private System.Data.Common.DbCommand CreateUpdateStatusCommand(string tableName)
    {
        var provider = Host.DbInfo.GetProvider();
        // The table name is inserted with string.Format, so it comes from TableName rather than
        // from a parameter. WITH (ROWLOCK) and GETUTCDATE() are SQL Server syntax, and the
        // database stamps StatusLastUpdated itself.
        var command = (System.Data.Common.DbCommand)Host.DbInfo.GetProvider().CreateCommand(string.Format(
            @"UPDATE {0} WITH (ROWLOCK) 
                SET Status = @Status, ErrorInfo = @ErrorInfo, StatusLastUpdated = GETUTCDATE() 
                WHERE Id = @Id", tableName)
        );

        command.Parameters.Add(provider.CreateParameter("Status", CoreDbType.VarChar));
        command.Parameters.Add(provider.CreateParameter("ErrorInfo", CoreDbType.Xml));
        command.Parameters.Add(provider.CreateParameter("Id", CoreDbType.Int64));
        return command;
    }
}

public static class RtExtensionMethods
{
    /// <summary>
    /// Stops before loading the document when VerifyFile reports anything, and again when the
    /// document has no source actions. More than one source action adds a message, but checking
    /// continues with the first action. That action's item must implement ISupportsEventListener
    /// and report the same listener type; a mismatch adds one message naming the action, the file
    /// and the expected type.
    /// </summary>
    public static VerificationMessageList VerifyEventTypeAndFileConsistency(this PersistableTableBase processor,
        string filePath, EventListenerType listenerType, FileType allowedTypes)
    {
        var messages = new VerificationMessageList();
        messages.AddRange(VerifyFile(processor, filePath, allowedTypes));

        if (messages.Count > 0)
        {
            return messages;
        }

        var document = FlowDocument.Load(filePath, context: null);
        var actions = document.SourceActions.ToArray();
        if (actions.Length == 0)
        {
            messages.Add(processor.Name, $"{filePath} does not contain any compatible source or event actions.");
            return messages;
        }

        if (actions.Length > 1)
        {
            messages.Add(processor.Name,
                $"{filePath} contains multiple source actions. Only one source action is allowed for this document.");
        }

        var action = actions[0];
        if (action.ItemData is not ISupportsEventListener)
        {
            messages.Add(processor.Name,
                string.Format(
                    Selmerel.Localization.Localizable.Messages.ActionP0InFileP1CannotBeUsedAsAnEventListener.Text,
                    action.Name, filePath));
        }
        else
        {
            if (((ISupportsEventListener)action.ItemData).EventListenerType != listenerType)
            {
                messages.Add(processor.Name,
                    string.Format(Selmerel.Localization.Localizable.Messages
                        .ActionP0InFileP1IsNotCompatibleWithListenerTypeP2.Text, action.Name, filePath, listenerType));
            }
        }

        return messages;
    }

    /// <summary>
    /// Verifies that the file exists and has a specific file format of allowedTypes
    /// </summary>
    public static VerificationMessageList VerifyFile(this PersistableTableBase processor, string filePath,
        FileType allowedTypes)
    {
        var messages = new VerificationMessageList();
        if (string.IsNullOrWhiteSpace(filePath))
        {
            messages.Add(processor.Name, Selmerel.Localization.Localizable.Messages.FilePathMustBeProvided1.Text);
            return messages;
        }

        // A missing file adds a message but does not return, so the file type check below still
        // runs and both messages may be reported.
        if (!FilePath.FileExists(filePath))
        {
            messages.Add(processor.Name,
                string.Format(Selmerel.Localization.Localizable.Messages.FileP0DoesNotExist1.Text, filePath));
        }


        var fileType = filePath.GetFileType();
        // allowedTypes is a flag set; the file passes when every bit of its detected type is among
        // the allowed ones.
        if (!allowedTypes.HasFlag(fileType))
        {
            messages.Add(processor.Name,
                string.Format(
                    Selmerel.Localization.Localizable.Messages
                        .FileP0IsNotAllowedHere_PermittedFileExtensionsAreP1.Text, filePath, allowedTypes));
        }

        return messages;
    }
}

/// <summary>
/// Represents a container for the active processors of the server.
/// </summary>
/// <typeparam name="T">Type of the item.</typeparam>
public abstract class ActiveProcessorList<T> where T : ProcessorBase, IActiveProcessor
{
}
