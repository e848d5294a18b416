/*
 * Internal contract whose one method returns an IAiDataSourceReader.
 */
namespace Selmerel.Transfer.AiAgent;

internal interface ICreatesAiDataSourceReader
{
    IAiDataSourceReader CreateAndInitialize();
}
