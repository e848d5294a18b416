/*
 * Persists SubscriberDocument objects through ObjectPersister, passing the constant name
 * Subscriber as both base constructor arguments.
 */
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.Transfer
{
	public class SubscriberDocumentPersister : ObjectPersister<SubscriberDocument>
	{
		public const string STR_Name = "Subscriber";

		public SubscriberDocumentPersister()
			: base(STR_Name, STR_Name)
		{

        }

        public static void Deploy(string filePath)
        {
        }
	}
}
