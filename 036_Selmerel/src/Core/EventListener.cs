/*
 * A persisted event listener, which binds an action file to an event type with optional MQ and
 * REST settings. Verify collects error messages instead of throwing. A listener with no action
 * file path gets an error. A RestInput listener must also have a Resource, and no other active
 * listener may have the same Resource and Method. That uniqueness check queries the database
 * through the host passed to the host-bound constructor.
 */
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using System.Data;

namespace Selmerel.Core
{
    [Serializable]
    [PersistableTable(TableName = "EventListener")]
    public class EventListener : PersistableTableBase
    {
        /// <summary>
        /// Host is set only by the host constructor. The parameterless constructor leaves it null.
        /// </summary>
        private readonly IServerComponentHost Host;

        public EventListener(IServerComponentHost host)
        {
            Host = host;
        }

        /// <summary>
        /// For serialization and design documents; the host-bound queries need the host constructor.
        /// </summary>
        public EventListener()
        {
        }
        
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public string ActionFilePath { get; set; } = null!;

        public string ParameterData { get; set; } = null!;
        
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull, EnumStorage = EnumStorage.Name)]
        public EventListenerType EventType { get; set; }
        
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public MqInfo MqInfo { get; set; } = null!;
        
        public string Resource { get; set; } = null!;

        [PersistableColumn(EnumStorage = EnumStorage.Name)]
        public RestMethod Method { get; set; }

        public bool ReturnsNothing { get; set; }
        
        [PersistableColumnIgnore]
        public string DisplayDetails => ToString();

        /// <summary>
        /// ResourceMethod joins Resource and the Method enum name with a slash.
        /// </summary>
        [PersistableColumnIgnore]
        public string ResourceMethod => $"{Resource}/{Method}";

        [PersistableColumn(EnumStorage = EnumStorage.Name)]
        public EventStorateType StorageType { get; set; }

        public DateTime LastStatusUpdate { get; set; }

        public string ServerName { get; set; } = null!;

        public bool RequireAuthentication { get; set; }

        /// <summary>
        /// The localized format receives EventType, ActionFilePath, IsActive and Id, in that order,
        /// as placeholders 0 to 3.
        /// </summary>
        public override string ToString() =>
            string.Format(
                Strings.IdP3EventTypeP0FilePathP1ActiveP2
                , EventType, ActionFilePath, IsActive, Id);

        public override VerificationMessageList Verify()
        {
            var messageList = new VerificationMessageList();
            
            // A null path also fails the IsNullOrEmpty test, so both conditions reject the same
            // values.
            if (ActionFilePath is null || string.IsNullOrEmpty(ActionFilePath))
                messageList.Add(Name, Messages.ActionFilePathMustBeProvidedForListener.Text, MessageType.Error);

            // Only RestInput listeners go through the Resource and Method checks.
            if (EventType == EventListenerType.RestInput)
            {
               VerifyRestAttributes(messageList);
            }
            return messageList;
        }

        private void VerifyRestAttributes(VerificationMessageList messages)
        {
            // A blank Resource adds one error and returns early, so the database is not queried
            // with an empty resource.
            if (string.IsNullOrWhiteSpace(Resource))
            {
                messages.Add(Name, Messages.ResourceMustBeSpecifiedForRESTRequest.Text, MessageType.Error);
                return;
            }

            if (ResourceMethodCombinationExists())
            {
                messages.Add(Name, String.Format(Messages.AListenerWithResourceMethodCombinationP0P1AlreadyExistsInTheClusterRepository.Text, Resource, Method), MessageType.Error);
            }
        }

        /// <summary>
        /// Returns true when the query finds any active row with the same Resource and Method.
        /// Single quotes in Resource are doubled, so O'Brien becomes O''Brien in the SQL text.
        /// </summary>
        private bool ResourceMethodCombinationExists()
        {
            var queryString = $"SELECT 'x' FROM EventListener WHERE IsActive = 1 " +
                              $"AND Resource = '{Resource.Replace("'", "''")}' " +
                              $"AND Method = '{Method}'";

            // A saved listener excludes its own Id, so editing it does not report a clash with
            // itself. When Id is 0 the listener has not been saved and every active row is
            // compared.
            if (Id != 0)
                queryString += $"\nAND Id != {Id}";

            using IDbConnection connection = Host.CreateAndOpenConnection(HostConnectionUsage.ReadNoWait);
            return Host.DbInfo.GetProvider().ExecuteScalar(queryString, connection) is not null;
        }
    }
}
