/*
 * MSTest tests that run persisters against a local SQL Server database described by DbInfo, which
 * Initialize rebuilds before every test. The tests save a listener and a subscriber, load
 * listeners and query the event monitor list. None of them assert, so a test passes unless an
 * exception is thrown.
 */
using System;
using Selmerel.Core;
using Selmerel.Core.Encryption;
using Selmerel.Database;
using Selmerel.DataModel;
using Selmerel.Oql;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Dataflow.Processors;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Transfer
{
	[TestClass]
	public class RtEventPersisterTester
	{
		private DatabaseInfo DbInfo;
		private EventListenerInfo[] Listeners;
		
		[TestInitialize]
		public void Initialize()
		{
			DbInfo = new DatabaseInfo
			{
				DataProvider = DataProviderType.Sql,
				Server = ".\\sqlexpress",
				Database = "Lorlavia",
				User = "sa",
				Password = "<password>"
			};

			var drv = new SqlDbProviderDriverMicrosoft();

			var provider = drv.CreateProvider();

			DbInfo = new DatabaseInfo
			{
				DataProvider = DataProviderType.Sql,
				Server = ".\\sqlexpress",
				Database = "Lorlavia",
				User = "sa",
				Password = "<password>"
			};
			
			// Only the second DatabaseInfo receives the provider; the first one built above is
			// replaced before use.
			DbInfo.SetDbProvider( provider );
		}
		
		[TestMethod]
		public void SaveListener()
		{
			var rtEventListener = new EventListener
			{
				Name = "Test FileDrop Listener",
				ActionFilePath = @"c:\test data\RealTime\FileDropEvent.Sact",
				IsActive = true
			};
			
			var persister = new DbPersister2<EventListener>( DbInfo, true );
			
			using( var connection = DbInfo.CreateAndOpenConnection() )
			{
				persister.Save( rtEventListener, connection );
			}
		}

		private string GetTemplateName( string filePath )
		{
			var persister = new RtEventPersister( DbInfo );
			return persister.LoadAction( filePath ).ActionTemplateName;
		}

		[TestMethod]
		public void SaveSubscriber()
		{
			var subscriber = new EventSubscriber()
			{
				EventListenerId = 3,
				Name = "Subscriber name test",
				IsActive = true,
				CreatedBy = "testuser", UpdatedBy = "testuser"
			};

			// Saved through the generic DbPersister2, so the listener and consistency checks in
			// EventSubscriberPersister.Save are not applied here.
			var persister = new DbPersister2<EventSubscriber>( DbInfo, true );
			using( var connection = DbInfo.CreateAndOpenConnection() )
			{
				persister.Save( subscriber, connection );
			}
		}
		
		[TestMethod]
		public void LoadItems()
		{
			var persister = new RtEventPersister( DbInfo );
			Listeners = persister.LoadListeners();
		}
		
		[TestMethod]
		public void EventInsert()
		{
			// Listeners is set only by LoadItems, so it runs first. Listeners[0] throws when no
			// listener is stored.
			LoadItems();

			MetaObject meta = new ();
			meta.Name = "TestMeta";
			meta.AddElement( "TestElement", DataType.Integer, null );

			var record = new RecordObject( meta as IMetaObject );
			
			var listener = Listeners[0];

			var persister = new RtEventPersister( DbInfo );
		}
		
		[TestMethod]
		public void EventDequeue()
		{
			LoadItems();
			
			var persister = new RtEventPersister( DbInfo );
		}
		
		[TestMethod]
		public void GetEventTransactionLogInfo()
		{
			var persister = new RtEventPersister( DbInfo );
			
			// Limits the monitor list to entries for subscriber 1.
			persister.GetEventMonitorList( new RtEventInfoFilter() { Subscriber = 1 } );
		}
	}
}
