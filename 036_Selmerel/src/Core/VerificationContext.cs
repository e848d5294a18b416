/*
 * Collects verification errors and warnings around an interpreter. AddError and AddMessage put
 * entries into Errors, and AppendToTransferVerificationContext copies one context's errors into
 * another under a new path.
 */
namespace Selmerel.Core;

public class VerificationContext
{
	public IInterpreter Interpreter;
	public VerificationMessageList Errors = new VerificationMessageList();
	public VerificationMessageList Warnings = new VerificationMessageList();
	
	public VerificationMessageList Messages { get { return Errors; } }
	public IEnumerable<VerificationMessage> AllMessages { get { return Errors.Concat(Warnings); } }

	/// <summary>
	/// Copies only the source's Errors, each recreated with contextName as its path plus the given
	/// index and type. Warnings and the other properties of the source messages are not carried
	/// over.
	/// </summary>
	public static void AppendToTransferVerificationContext( VerificationContext coreVerificationContext, VerificationContext context, string contextName, int contextIndex=-1, object contextType = null )
	{
		foreach( VerificationMessage message in coreVerificationContext.Messages )
		{
			context.Errors.Add( new VerificationMessage( message.Message, contextName, contextIndex, contextType ) );
		}
	}

	public void AddError(string message, params object[] parameters)
	{
		AddMessage( message, parameters );
	}

	public void AddMessage( string message, params object[] parameters )
	{
		var text = message;
		// string.Format runs only when parameters are passed, so a message with literal braces and
		// no parameters is stored as written.
		if( parameters.Length > 0 )
			text = string.Format( message, parameters );
		(Errors).Add( string.Empty, text, MessageType.Error );
	}
}
