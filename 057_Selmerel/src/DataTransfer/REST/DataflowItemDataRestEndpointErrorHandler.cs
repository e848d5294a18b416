/*
 * Defines a REST error-handler flow item that is always detached and published as an API object,
 * and builds the error response record from its status code, body text and content type.
 * GetResponseRecord wraps the error data in a three-level record whose shape comes from
 * BuildMetaObject. IsCustomBody compares Body with a fixed default string, and only
 * GetDefaultHandler assigns that string.
 */
using System.Net;

using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataTransfer.REST
{
    [FlowTemplateName("RestErrorHandler")]
    public class DataflowItemDataRestEndpointErrorHandler : DataflowItemDataBase, ISupportsDetached, ISupportsActionRoleChange, ISupportApiPublishing
    {
        /// <summary>
        /// A new instance starts with the localized prefix as Body, so it counts as custom unless
        /// that text equals DefaultBody exactly; GetDefaultHandler's result does not.
        /// </summary>
        public bool IsCustomBody
        {
            get
            {
                return Body != DefaultBody;
            }
        }

        public string Body { get; set; } = Messages.DefaultRESTAPIErrorPrefix.Text;

        private static readonly string DefaultBody = "(500) Server Error";

        public System.Net.HttpStatusCode HttpStatusCode { get; set; } = System.Net.HttpStatusCode.InternalServerError;

        public override FlowActionTemplateType TemplateType
        {
            get
            {
                return FlowActionTemplateType.Resource;
            }
        }

        public string ContentType { get; set; }

        /// <summary>
        /// Hides the base ActionRole, and the setter discards every value, so the role read through
        /// this type is always Detached.
        /// </summary>
        public new FlowActionRole ActionRole
        {
            get
            {
                return FlowActionRole.Detached;
            }
            set
            {
            }
        }

        /// <summary>
        /// Rejects every role, so no role change is accepted.
        /// </summary>
        public bool IsActionRoleAllowed(FlowActionRole role)
        {
            return false;
        }

        public bool IsDetached => true;

        [System.Xml.Serialization.XmlIgnore]
        public IMetaElement[] DetachedParameters
        {
            get
            {
                // Returns a new empty array on each read: a detached call takes no parameters.
                IMetaElement[] result = new MetaElement[] { };
                return result;
            }
        }

        public DataType DetachedReturnDataType
        {
            get
            {
                return DataType.Hierarchical;
            }
        }

        public bool IsApiPublishingObject { get; set; } = true;

        private RecordObject GetResponseInfoRecordObject(string errorString = null)
        {
            var newMessage = errorString ?? string.Empty;
            // Body and error text are joined by a newline, so a null errorString still leaves a
            // trailing newline after Body.
            return ResponseMetaHandler.BuildErrorDataObject(HttpStatusCode, Body + "\n" + newMessage, ContentType);
        }

        public RecordObject GetResponseRecord(string errorString = null)
        {
            var metaData = new RecordObject(BuildMetaObject());

            //dig in to what could be the actual root and set it with data contents
            var actualReferencedRoot = metaData.Meta.Referenced[0];
            // Referenced[0] is the "Input" meta that BuildMetaObject added. Its slot 0 matches the
            // error-handler meta, which is why the error data goes there before the wrapper is put
            // back into the top record.
            var rootRecord = new RecordObject(actualReferencedRoot);
            rootRecord.SetReferenced(GetResponseInfoRecordObject(errorString), 0);
            metaData.SetReferenced(rootRecord, 0);
            return metaData;
        }

        private MetaObject BuildMetaObject()
        {
            // The top meta takes this item's Name, and the nesting is Name, then "Input", then the
            // error-handler meta.
            var responseMetaObject = new MetaObject(Name);
            var rootMeta = new MetaObject("Input");
            rootMeta.Referenced.Add(ResponseMetaHandler.BuildErrorHandlerMetaObject());
            responseMetaObject.Referenced.Add(rootMeta);
            return responseMetaObject;
        }

        /// <summary>
        /// Gets a <see cref="DataflowItemDataRestEndpointErrorHandler"/> with all the default properties
        /// </summary>
        public static DataflowItemDataRestEndpointErrorHandler GetDefaultHandler()
        {
            var newHandler = new DataflowItemDataRestEndpointErrorHandler()
            {
                Name = Strings.DefaultRestErrorHandler,
                Body = DefaultBody
            };
            return newHandler;
        }
    }
}
