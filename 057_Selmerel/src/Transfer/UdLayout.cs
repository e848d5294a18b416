/*
 * Layout of Record type that reports itself as a tree layout. Its factory methods create a
 * UdLayout and UdLayoutField, so layouts and fields built through the base class have these types.
 */
using System;
using System.Xml.Serialization;

using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class UdLayout : BaseLayout
	{
		public override RecordType RecordType => RecordType.Record;

		public override bool IsTreeLayout => true;

		public override BaseLayout CreateLayout()
		{
			return new UdLayout();
		}

		public override BaseField CreateField()
		{
			return new UdLayoutField();
		}
	}

	/// <summary>
	/// Class defining a field of a <see cref="UdLayout"/>
	/// </summary>
	[Serializable]
	public class UdLayoutField : BaseField
	{
	}
}
