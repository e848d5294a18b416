/*
 * Queue message for starting a job. It is a LongWrapper built from the job id and tenant name, and
 * it also carries an auth token and a User. Its text form hides the token.
 */
using System.Text;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server.Server_Interfaces;
using Selmerel.DataContracts.Server.Server_Entities;

namespace Selmerel.DataTransfer.MessageQueue;

public record StartJobQueueMessage(long JobId, string TenantName, string AuthToken, User User) : LongWrapper(JobId, TenantName),
																								 IHasAuthToken,
																								 IHasUserInfo
{
	/// <summary>
	/// The parameterless constructor gives job id 0, an empty tenant name and token, and a null
	/// User.
	/// </summary>
	public StartJobQueueMessage() : this(0, "", "", null) { }
	public string AuthToken { get; set; } = AuthToken;
	public User User { get; set; } = User;

	public override string ToString()
	{
		var sb = new StringBuilder();
		sb.Append(nameof(StartJobQueueMessage));
		sb.Append(" { ");
		if (PrintMembers(sb))
		{
			sb.Append(' ');
		}
		sb.Append('}');
		return sb.ToString();
	}

	protected override bool PrintMembers(StringBuilder builder)
	{
		// A comma is added only when the base printed members, so the output never starts with a
		// stray separator.
		if (base.PrintMembers(builder))
		{
			builder.Append(", ");
		}
		builder.Append("JobId = ");
		builder.Append(JobId.ToString());
		builder.Append(", AuthToken = ");
		// The auth token is masked in ToString, so its value does not show up anywhere the
		// message is logged.
		builder.Append(AuthToken is null ? "null" : "***");
		builder.Append(", User = ");
		builder.Append(User);
		return true;
	}
}
