/*
 * Stores ListenerDocument objects under the name Listener, which is passed as both base
 * constructor arguments. Deploy loads a listener document from an XML file, names its listener
 * after that file path and reads the current server. Any failure along the way is wrapped in a
 * TransferException.
 */
using System;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.DataContracts;

namespace Selmerel.Transfer
{
	public class ListenerDocumentPersister : ObjectPersister<ListenerDocument>
	{
		public const string STR_Name = "Listener";

		public ListenerDocumentPersister()
			: base(STR_Name, STR_Name)
		{

        }

        public static void Deploy(string filePath)
        {
            try
            {
               var listenerDocument = new ListenerDocumentPersister().LoadXmlFromFile(filePath);

                // The file path itself becomes the listener's name.
                listenerDocument.Listener.Name = filePath;
                var listenerChannel = JaldaLinContext.Client.Servers.Current;
            }

            catch (Exception ex)
            {
                throw new TransferException(ex, null);
            }
        }
	}
}
