/*
 * Base for READ commands that go through a named connection. OnVerify checks that the connection
 * exists and is valid. The protected BuildInfo overloads turn a table or query layout into the
 * command's info, falling back to the previous dataset and recording an error when the connection
 * is not a database connection or the layout cannot be built.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public abstract class AtlReadWithConnection : AtlRead
{
    protected AtlReadWithConnection(AeIdentifier connection)
    {
        Connection = connection;
    }

    public AeIdentifier Connection { get; }

    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        // Both checks run one after the other; AtlReadFromTable counts the errors they add to
        // decide whether to check the table.
        script.VerifyConnectionExists(Connection);
        script.VerifyConnectionIsValid(Connection);
    }

    protected AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand, IMetaObject meta)
    {
        // This overload takes an already built layout and skips the connection lookup done by the
        // other overload.
        return BuildInfo(previousCommand, () => new AtlMetaObject(meta.Elements.Cast<IMetaElement>()),
            previousCommand.ValidActionParameters);
    }

    protected AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand, Func<IMetaObject> metaBuilder)
    {
        string connectionName = Connection.Token;
        // A missing entry and an entry whose SourceType is not Database both report the same
        // not-found error and pass the previous dataset through.
        if (!script.SharedItemsProvider.TryGetValueByRelativePath(connectionName,out var connection) || connection?.SourceType != SourceType.Database)
        {
            script.AddError(Connection.TextRange, $"Connection '{connectionName}' not found.");

            return new AtlCommandInfo(this, previousCommand.Dataset, previousCommand);
        }

        IMetaObject meta;
        try
        {
            // Exceptions thrown while building the layout are caught and recorded on the
            // connection's range instead of stopping the build.
            meta = metaBuilder();
            if (meta.IsTree())
            {
                script.AddError(((AtlReadFromQuery)this).Query.GetQueryTextRange(),
                    Localizable.Messages.QueryingNestedEntitiesNotSupported.Text);
            }
        }
        catch (Exception exception)
        {
            AtlCommandInfo info = new AtlCommandInfo(this, previousCommand.Dataset, previousCommand);
            script.AddError(Connection.TextRange, exception.Message);
            return info;
        }

        return BuildInfo(previousCommand, () => new AtlMetaObject(meta.Elements.Cast<IMetaElement>()), previousCommand.ValidActionParameters);
    }
}
