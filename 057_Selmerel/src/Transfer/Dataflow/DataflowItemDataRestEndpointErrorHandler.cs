/*
 * Builds the error response that a REST endpoint sends back, as a detached resource with no
 * parameters, no allowed action roles and a complex return type. GetResponseRecord makes a meta
 * tree (the handler's Name holding an "Input" object that holds ResponseMetaHandler's
 * error-handler meta). It wraps that tree in nested records and fills the innermost one from
 * HttpStatusCode, Body plus the optional error text, and ContentType.
 */
using System.Net;
using System.Xml.Serialization;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using FlowTemplateNameAttribute = Selmerel.Transfer.FlowTemplateNameAttribute;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("RestErrorHandler")]
    public class DataflowItemDataRestEndpointErrorHandler : DataflowItemDataBase, ISupportsDetached, ISupportsActionRoleChange, ISupportApiPublishing
    {
        /// <summary>
        /// A new instance starts with Body set to the localized prefix message rather than
        /// DefaultBody, so it counts as custom unless that text matches; GetDefaultHandler sets
        /// Body to DefaultBody, which makes this false.
        /// </summary>
        public bool IsCustomBody => Body != DefaultBody;
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Resource;
        public string ContentType { get; set; }
        public bool IsDetached => true;

        [XmlIgnore]
        public IMetaElement[] DetachedParameters
        {
            get
            {
                IMetaElement[] defaultParameters = new MetaElement[] { };
                return defaultParameters;
            }
        }

        public DataType DetachedReturnDataType => DataType.Complex;

        public FlowActionRole ActionRole { get => FlowActionRole.Detached; set { /* There are no actual roles. */} }

        private RecordObject GetResponseInfoRecordObject(string errorString = null)
        {
            string msgBody = errorString ?? string.Empty;
            // Body and the error text are joined by a newline even when there is no error text;
            // with Body "(500) Server Error" and a null errorString the result is "(500) Server
            // Error\n".
            string fullMsgBody = Body + "\n" + msgBody;
            return ResponseMetaHandler.BuildErrorDataObject(HttpStatusCode, fullMsgBody, ContentType);
        }

        public RecordObject GetResponseRecord(string errorString = null)
        {
            RecordObject output = new RecordObject(BuildMetaObject());
            // Referenced[0] is the "Input" object, the only child that BuildMetaObject adds, so
            // this record is shaped by the inner meta.
            RecordObject errorHandler = new RecordObject(output.Meta.Referenced[0] as IMetaObject);

            // The error data goes into the Input record, and that record then goes under the outer
            // record, matching the meta nesting.
            errorHandler.SetReferenced(GetResponseInfoRecordObject(errorString));
            output.SetReferenced(errorHandler);

            return output;
        }

        private MetaObject BuildMetaObject()
        {
            MetaObject errorMeta = new MetaObject(Name);
            MetaObject input = new MetaObject("Input");
            input.Referenced.Add(ResponseMetaHandler.BuildErrorHandlerMetaObject());
            errorMeta.Referenced.Add(input);
            return errorMeta;
        }

        public static DataflowItemDataRestEndpointErrorHandler GetDefaultHandler()
        {
            return new DataflowItemDataRestEndpointErrorHandler
            {
                Name = Strings.DefaultRestErrorHandler,
                Body = DefaultBody
            };
        }

        public bool IsActionRoleAllowed(FlowActionRole role)
        {
            return false;
        }

        public string Body { get; set; } = Messages.DefaultRESTAPIErrorPrefix.Text;

        public HttpStatusCode HttpStatusCode { get; set; } = HttpStatusCode.InternalServerError;
        public bool IsApiPublishingObject { get; set; } = true;
        private static readonly string DefaultBody = "(500) Server Error";
    }
}
