/*
 * Pairs the inbound and outbound meta objects; either can be replaced after construction.
 */
namespace Selmerel.Core
{
	public class LookupSharedActionInfo
	{
		public LookupSharedActionInfo(IMetaObject inboundMeta, IMetaObject outboundMeta)
		{
			InboundMeta = inboundMeta;
			OutboundMeta = outboundMeta;
		}

		public IMetaObject InboundMeta { get; set; }

		public IMetaObject OutboundMeta { get; set; }
	}
}
