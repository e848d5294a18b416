/*
 * Pairs a document action with the file path it applies to.
 */
namespace Selmerel.Transfer
{
    internal class LineageDocumentAction
    {
        public DocumentAction Action;
        public string FilePath;
    }
}
