/*
 * Persists RestApiSetDocument objects through the generic ObjectPersister base; both constructors
 * only forward their object names, and the second also forwards the name and description attribute
 * names.
 */
using Selmerel.Persistence;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Dataflow_and_Workflow
{
	namespace Dataflow.Document
	{
        public class RestApiSetPersister : ObjectPersister<RestApiSetDocument>
        {
            public RestApiSetPersister(string objectName, string cpObjectName)
                : base(objectName, cpObjectName)
            {

            }

            public RestApiSetPersister(string objectName, string cpObjectName, string nameAttribute, string descriptionAttribute)
                : base(objectName, cpObjectName, nameAttribute, descriptionAttribute)
            {

            }
        }
    }
}
