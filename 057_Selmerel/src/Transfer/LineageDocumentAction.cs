/*
 * One queued unit of lineage work: which file, what to do with it, and an optional deployment
 * name.
 */
namespace Selmerel.Transfer
{
    public class LineageDocumentAction
    {
        public DocumentAction Action;
        public string Deployment;
        public string FilePath;
    }
}
