/*
 * Request to clear editor sessions, carrying the session types to clear and a ClearAll flag fixed
 * at construction.
 */
using System.Collections.Generic;

namespace Selmerel.WindowsControls
{
	public class ClearSessionsOperation : ILanguageOperation
	{
		public readonly List<SessionType> SessionTypes = new List<SessionType>();

		public ClearSessionsOperation(bool clearAll = false)
		{
			ClearAll = clearAll;
		}

		public bool ClearAll { get; }
	}
}
