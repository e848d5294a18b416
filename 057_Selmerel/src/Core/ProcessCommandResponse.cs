/*
 * Serializable response for process commands, adding nothing beyond its Response base.
 */
using System;

namespace Selmerel.Core
{
    [Serializable]
	public class ProcessCommandResponse : Response
	{
	}
}
