/*
 * Six document kinds from Dataflow as 0 to Session as 5.
 */
namespace Selmerel.Transfer.Metadata
{
    public enum CmDocumentType
    {
        Dataflow,
        Workflow,
        Subflow,
        DataModel,
        RDataflow,
        Session,
    }
}
