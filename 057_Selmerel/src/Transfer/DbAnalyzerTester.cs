/*
 * Tests primary-key analysis against the Northwind model. It loads the model file, points each
 * entity table and its layout at the test database info, and clears every field's primary-key and
 * foreign-key flags. It then runs AnalyzePrimaryKeys and writes the resulting analysis to an XML
 * file in the test-data folder. Initialize selects the Northwind database and loads item data
 * before each test.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.DataModel;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
	[TestClass]
	public class DbAnalyzerTester : TesterBase
	{
		[TestInitialize]
		public override void Initialize()
		{
			base.Initialize();
			Database = Localization.Localizable.Strings.Northwind;
			ItemDataManager.LoadItemDatasForTests();
		}

		[TestMethod]
		public void AnalyzerTest()
		{
			var dbInfo = GetDbInfo();
			var modelPath = FilePath.Combine(JaldaLinContext.Paths.TestData, "Data Models", "Northwind.mdl");

			var modelDoc = (DataModelDocument)DataModelDocument.Load(modelPath);

			foreach (var table in modelDoc.Actions.Select(item => item.ItemData).OfType<DataModelItemDataEntityTable>())
			{
				table.DbInfo = dbInfo;
				table.DbLayout.DbInfo = dbInfo;
				foreach (var dbLayoutField in table.DbFields)
				{
					// Clearing both flags means the model carries no key marks when
					// AnalyzePrimaryKeys runs.
					dbLayoutField.IsPrimaryKey = false;
					dbLayoutField.IsForeignKey = false;
				}
			}

			var analyzer = new DatabaseAnalyzer(modelDoc, dbInfo, new DbAnalyzerOptions());
			analyzer.AnalyzePrimaryKeys();

			XmlConverter.ClassObjectToXmlFile(analyzer.Analysis, FilePath.Combine(JaldaLinContext.Paths.TestData, "analyzer.xml"));
		}
	}
}
