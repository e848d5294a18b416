/*
 * Defines the verification message record, serialized through XmlSerializer attributes, and its
 * VerificationError subtype, which only adds constructors. A message can render a dotted FullPath
 * from its Name and Path and can turn itself into a TraceItem. VerificationMessageComparer treats
 * two messages as equal when their text and context type match.
 */
using static Selmerel.Localization.Localizable;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    [ Serializable ]
    public class VerificationError : VerificationMessage
    {
        public VerificationError( ) { }
        /// <summary>
        /// Whitespace-only text is rejected too, though the exception type is
        /// ArgumentNullException.
        /// </summary>
        public VerificationError(string message)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                throw new ArgumentNullException("message");
            }
            Message = message;
        }
        public VerificationError(string message, string context)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                throw new ArgumentNullException("message");
            }
            Message  = message;
            Name = context;
        }
        /// <summary>
        /// A null docName is stored as an empty string, and itemName becomes Name.
        /// </summary>
        public VerificationError(string itemName, string message, MessageType messageType, string docName)
        {
	        if( string.IsNullOrWhiteSpace( message ) )
	        {
		        throw new ArgumentNullException( "message" );
	        }

	        Message = message;
	        Document = docName ?? string.Empty;
	        MessageType = messageType;
	        Name = itemName;
        }
    }

    [ Serializable ]
    public class VerificationMessage
    {
	    public VerificationMessage( ) { }
	    /// <param name="contextIndex">for example, in case a for each expression is bound to a table</param>
	    public VerificationMessage(string message, string path, int contextIndex = -1, object contextType = null)
	    {
		    // This constructor rejects only null or empty text, so whitespace-only messages pass,
		    // and it throws CPException rather than ArgumentNullException.
		    if (string.IsNullOrEmpty(message))
		    {
			    throw new CPException(string.Format(Messages.VerificationMessageCannotBeNull_ContextTypeP0.Text, contextType));
		    }
		    Message = message;
		    Path = path;
		    // Only the object's ToString text is kept; a null contextType leaves ContextType null.
		    if( contextType != null )
				ContextType = contextType.ToString( );
		    ContextIndex = contextIndex;
	    }

	    public VerificationMessage(string message)
	    {
		    if( string.IsNullOrWhiteSpace( message ) )
		    {
			    throw new ArgumentNullException( "message" );
		    }

		    Message = message;
	    }

	    [XmlAttribute( )]
	    public int ContextIndex { get; set; }

	    [XmlAttribute]
	    public MessageType MessageType { get; set; }

	    [XmlAttribute]
	    public string ContextType { get; set; }

		[XmlAttribute]
		public string Path { get; set; }

		[XmlAttribute]
		public string Message { get; set; }

		public string Name { get; set; }

		public string Document { get; set; }

	    /// <summary>
	    /// Name Flow with Path Step gives Flow.Step. Name Flow with a blank Path gives Flow. Equal
	    /// Name and Path give that value once. A blank Name with Path Step gives Step.
	    /// </summary>
	    public string FullPath {
		    get { 
			    if (string.IsNullOrWhiteSpace(Name) && string.IsNullOrWhiteSpace(Path))
					return string.Empty; 
			    if( string.IsNullOrWhiteSpace( Path ) )
				    return Name;
				if (string.CompareOrdinal(Name, Path) == 0)
					return Name;
				// A whitespace-only Name passes this IsNullOrEmpty check and is still joined with
				// a dot.
				if( !string.IsNullOrEmpty( Name ) )
					return Name + "." + Path;
			    return Path; 
		    } 
	    }

	    [XmlIgnore]
	    public ErrorInfo ErrorInfo { get; set; }

	    /// <summary>
	    /// Error and Warning map directly, and every other MessageType, HighlightedInfo included,
	    /// becomes Info, unlike AppMessage.GetTraceSeverity.
	    /// </summary>
	    public TraceItem CreateTraceItem()
	    {
		    return new TraceItem()
		    {
			    ActionName = Name,
			    Message = Message,
			    TraceEvent = TraceEvent.VerificationError,
				ErrorInfo = ErrorInfo,
				Severity = MessageType == MessageType.Error ? TraceSeverity.Error : MessageType == MessageType.Warning ? TraceSeverity.Warning : TraceSeverity.Info
		    };
	    }
    }

    /// <summary>
    /// Equality ignores Path, Name, index and MessageType, so messages that differ only in location
    /// count as one. Message must be non-null for GetHashCode.
    /// </summary>
    public class VerificationMessageComparer : IEqualityComparer<VerificationMessage>
    {
	    public bool Equals(VerificationMessage x, VerificationMessage y)
	    {
		    return x.ContextType == y.ContextType && x.Message == y.Message;
	    }

	    public int GetHashCode(VerificationMessage obj)
	    {
		    return obj.Message.GetHashCode() + (obj.ContextType?.GetHashCode() ?? 0);
	    }
    }
}
