using System;
using Selmerel.Core;

namespace Selmerel.DataModel
{
	/// <summary>
	/// Represents a class containing event data for the DatabaseRelationship Alias.
	/// </summary>
	/// <seealso cref="System.EventArgs" />
	public class DbRelationshipEventArgs : EventArgs
	{
		/// <summary>
		/// Represents a Database Relationship object.
		/// </summary>
		public IDbRelationship Relationship;
	}
}
