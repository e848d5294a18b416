using Selmerel.Core;
using Selmerel.Packaging;

namespace Selmerel.Database
{
    /// <summary>
    /// The in-process server's local chat and AI flow database (TransferServerBuilder points both the chat and the
    /// vector database at TransferServerBase.DefaultChatMessagesDbFilePath): a SQLite file, as AiFlowDbInitializer
    /// creates it.
    /// </summary>
    [DbProvider(FactoryName: "LocalChatDatabase", DataProviderType: DataProviderType.LocalChatDatabase, DisplayName: "Local Chat Database", IsRemotable = false)]
    public class LocalChatDatabaseDbProviderDriver : SqliteDbProviderDriver
    {
    }
}
