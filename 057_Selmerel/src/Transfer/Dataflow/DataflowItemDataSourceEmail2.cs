/*
 * Email source variant that exposes part of its configuration as JSON state for an MCP tool.
 * GetSchemaForAction publishes the JSON schema of EmailSource2ActionState. GetState reads the
 * server URL, port and mailbox filter settings into that shape, and SetState parses JSON back onto
 * the item. EmailConnection here passes straight through to the base and is marked as a parameter
 * container.
 */
using NJsonSchema;
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
	[FlowTemplateName("Email2")]
	public class DataflowItemDataSourceEmail2 : DataflowItemDataSourceEmailBase, ISupportMcpTool
	{
		[XmlIgnore]
		[ParameterContainer(parameterOrder: 12)]
		public override WebConnectInfo EmailConnection
		{
			get
			{
				return base.EmailConnection;
			}

			set
			{
				base.EmailConnection = value;
			}
		}

        /// <summary>
        /// The schema is generated from the state type by NJsonSchema, so adding a property to
        /// EmailSource2ActionState changes the published schema.
        /// </summary>
        public virtual string GetSchemaForAction()
        {
            JsonSchema jsonSchema = JsonSchema.FromType<EmailSource2ActionState>();

            return jsonSchema.ToJson();
        }

        /// <summary>
        /// Requires EmailConnection to be non-null, because its Url and Port are read.
        /// </summary>
        public virtual object GetState()
        {
            return new EmailSource2ActionState()
            {
                ServerUrl=EmailConnection.Url, 
                ServerPort=EmailConnection.Port,
                Protocol = Protocol,
	            EmailFolder = EmailFolder,
	            FromFilter = FromFilter,
	            SubjectFilter = SubjectFilter,
	            ReadUnreadOnly = ReadUnreadOnly,
	            MarkEmailAsRead = MarkEmailAsRead,

            };
        }

        /// <summary>
        /// Reports problems as failure results instead of throwing. Null, blank or JSON-null input,
        /// or a state without ServerUrl, gives a Properties failure. Malformed JSON or an unknown
        /// member gives a Schema failure with the exception text, e.g. {"ServerUrl":"h","Extra":1},
        /// because MissingMemberHandling is Error.
        /// </summary>
        public virtual McpSetStateResponse SetState(string state)
        {
	        try
	        {
		        var settings = new JsonSerializerSettings
		        {
			        MissingMemberHandling = MissingMemberHandling.Error,
		        };
                EmailSource2ActionState emailSource2State =null;
				if (!String.IsNullOrWhiteSpace(state)) {
					emailSource2State = JsonConvert.DeserializeObject<EmailSource2ActionState>(state, settings);
                }

	            if (emailSource2State == null || String.IsNullOrWhiteSpace(emailSource2State.ServerUrl))
	            {
		            return McpSetStateResponse.CreateFailure(new
		            {
			            Type = "ValidationError",
			            Message = "SetState failed: The provided state does not follow the required schema (ServerUrl is required).",
			            StackTrace = "ServerUrl is required but was null or empty"
		            }, McpStateErrorType.Properties);
	            }

				object previous = this.GetState();
                // Values are assigned one at a time. Members missing from the JSON take whatever
                // value a new EmailSource2ActionState has.
                EmailConnection.Url = emailSource2State.ServerUrl;
                EmailConnection.Port = emailSource2State.ServerPort;
                Protocol = emailSource2State.Protocol;
	            EmailFolder = emailSource2State.EmailFolder;
	            FromFilter = emailSource2State.FromFilter;
	            SubjectFilter = emailSource2State.SubjectFilter;
	            ReadUnreadOnly = emailSource2State.ReadUnreadOnly;
	            MarkEmailAsRead = emailSource2State.MarkEmailAsRead;

				return McpSetStateResponse.CreateSuccess();

	        }
	        catch (Exception ex)
	        {
                return McpSetStateResponse.CreateFailure(new
                {
                    Type = "DeserializationError",
                    Message = "SetState failed: The provided state does not follow the required schema. " + ex.Message,
					StackTrace = ex.ToString()
                }, McpStateErrorType.Schema);
            }
        }
    }
}
