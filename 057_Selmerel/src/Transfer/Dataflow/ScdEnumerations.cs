using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	/// <summary>
	/// Flag values are powers of two so a field's inbound-map properties can be combined with
	/// bitwise OR.
	/// </summary>
	[Flags]
	enum ScdProperties
	{
		Unknown = 0,
		NoInboundMap = 1,
		CanInboundMap = 2,
		MustInboundMap = 4
	}

    public enum ScdTypeForUpdate
    {
        Scd1,
        Scd1Current,
        Scd3,
        Scd6,
        ExpireRow // Used in Oracle to indicate that the expire flag set with "Expire" update should be set according to given field.
    }
}
