/*
 * Checks that DataVaultInsertInfoBuilder.BuildRecursively, started at one entity of a loaded
 * model, yields the expected set of per-entity insert infos. Each test loads a model file and
 * builds a DvEntityInsertInfos by hand. Its entries pair an entity of the model with the business
 * key fields that entity should carry, and both sets go to DvInsertInfoAssert.AreEqual. The three
 * cases start at a hub, at a link that joins one hub twice, and at a satellite attached to a link,
 * so the expected set grows from one entry to five.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.DataVault;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Transfer.Dataflow.Tests;

[TestClass]
public class DvEntityInsertInfoTester : DataModelItemTester
{
    [TestMethod]
    [Description("Tests the basic hub build")]
    public void TestHubBaseBuild()
    {
        var dbModel = LoadDataModel("CustomersCities_NW_DV.Mdl");

        // The expected container is built on the same model that the builder receives, and its
        // infos wrap entries of that model's MetaObjects.
        var expected = new DvEntityInsertInfos(dbModel);

        // A hub used as the starting point keeps its plain column name as the business key. Hubs
        // reached through a link in the tests below get prefixed names instead.
        var customersHubInfo = new DvEntityInsertInfo(dbModel.MetaObjects["CustomersHub"], dbModel.DbInfo)
        {
            BusinessKeys =
            {
                new DbLayoutField
                {
                    // Every expected business key in this file is non-nullable and marked as
                    // BusinessKey; only the names and data types differ between them.
                    Name = "CustomerID",
                    ColumnName = "CustomerID",
                    AllowsNull = false,
                    ScdFieldType = ScdFieldType.BusinessKey,
                    DataType = DataType.Integer
                }
            }
        };

        // The entry key carries an occurrence number after the hub name, even though the hub
        // appears only once here.
        expected.Infos.Add("CustomersHub1", customersHubInfo);
        // Starting at a hub, the expected result holds this single entry, so the build is not
        // expected to reach any other entity.
        var actual = DataVaultInsertInfoBuilder.BuildRecursively(dbModel, "CustomersHub");
        DvInsertInfoAssert.AreEqual(expected, actual);
    }

    [TestMethod]
    [Description("Tests a link connected to a single hub using multiple relationships")]
    public void TestSelfLinkBuild()
    {
        var dbModel = LoadDataModel("CustomersCities_NW_DV.Mdl");

        var expected = new DvEntityInsertInfos(dbModel);

        // The link holds one key field per hub occurrence it connects: CitiesHub twice and
        // CustomersHub once, for three fields in all.
        var linkInfo = new DvEntityInsertInfo(dbModel.MetaObjects["CitiesCitiesCustomersLink"], dbModel.DbInfo)
        {
            BusinessKeys =
            {
                new DbLayoutField
                {
                    // Key names are built from $, the hub name, its occurrence number, an
                    // underscore and the column. This keeps the two CityID keys apart as
                    // $CitiesHub1_CityID and $CitiesHub2_CityID.
                    Name = "$CitiesHub1_CityID",
                    ColumnName = "$CitiesHub1_CityID",
                    AllowsNull = false,
                    ScdFieldType = ScdFieldType.BusinessKey,
                    DataType = DataType.Integer
                },
                new DbLayoutField
                {
                    Name = "$CitiesHub2_CityID",
                    ColumnName = "$CitiesHub2_CityID",
                    AllowsNull = false,
                    ScdFieldType = ScdFieldType.BusinessKey,
                    DataType = DataType.Integer
                },
                new DbLayoutField
                {
                    Name = "$CustomersHub1_CustomerID",
                    ColumnName = "$CustomersHub1_CustomerID",
                    AllowsNull = false,
                    ScdFieldType = ScdFieldType.BusinessKey,
                    DataType = DataType.Integer
                }
            }
        };

        // Both CitiesHub infos wrap the same model object but are separate entries, each holding
        // only the key field for its own occurrence.
        var citiesHub1Info = new DvEntityInsertInfo(dbModel.MetaObjects["CitiesHub"], dbModel.DbInfo)
        {
            BusinessKeys =
            {
                new DbLayoutField
                {
                    Name = "$CitiesHub1_CityID",
                    ColumnName = "$CitiesHub1_CityID",
                    AllowsNull = false,
                    ScdFieldType = ScdFieldType.BusinessKey,
                    DataType = DataType.Integer
                }
            }
        };

        var citiesHub2Info = new DvEntityInsertInfo(dbModel.MetaObjects["CitiesHub"], dbModel.DbInfo)
        {
            BusinessKeys =
            {
                new DbLayoutField
                {
                    Name = "$CitiesHub2_CityID",
                    ColumnName = "$CitiesHub2_CityID",
                    AllowsNull = false,
                    ScdFieldType = ScdFieldType.BusinessKey,
                    DataType = DataType.Integer
                }
            }
        };

        var customersHubInfo = new DvEntityInsertInfo(dbModel.MetaObjects["CustomersHub"], dbModel.DbInfo)
        {
            BusinessKeys =
            {
                new DbLayoutField
                {
                    Name = "$CustomersHub1_CustomerID",
                    ColumnName = "$CustomersHub1_CustomerID",
                    AllowsNull = false,
                    ScdFieldType = ScdFieldType.BusinessKey,
                    DataType = DataType.Integer
                }
            }
        };

        // The link entry is keyed by its plain name and each hub entry by its name plus occurrence
        // number. The four entries together cover the link and every hub occurrence it reaches.
        expected.Infos.Add("CitiesCitiesCustomersLink", linkInfo);
        expected.Infos.Add("CustomersHub1", customersHubInfo);
        expected.Infos.Add("CitiesHub2", citiesHub2Info);
        expected.Infos.Add("CitiesHub1", citiesHub1Info);

        // The build starts at the link, so the result is expected to reach outward to each hub
        // occurrence the link joins.
        var actual = DataVaultInsertInfoBuilder.BuildRecursively(dbModel, "CitiesCitiesCustomersLink");

        DvInsertInfoAssert.AreEqual(expected, actual);
    }

    [TestMethod]
    [Description("Tests a satellite linked to a link")]
    public void TestSatelliteAttachedToLinkBuild()
    {
        var dbModel = LoadDataModel("RewriteCheck_DV.Mdl");

        var satellite = dbModel.MetaObjects["OrderDetailsSat"];
        
        // The satellite expects the same two key fields as its parent link, taken from the two hub
        // occurrences that the link joins.
        var satelliteInfo = new DvEntityInsertInfo(satellite, dbModel.DbInfo)
        {
            BusinessKeys =
            {
                new DbLayoutField
                {
                    Name = "$OrdersHub1_OrderID",
                    ColumnName = "$OrdersHub1_OrderID",
                    AllowsNull = false,
                    ScdFieldType = ScdFieldType.BusinessKey,
                    DataType = DataType.Integer
                },
                new DbLayoutField
                {
                    Name = "$ProductsHub1_ProductID",
                    ColumnName = "$ProductsHub1_ProductID",
                    AllowsNull = false,
                    ScdFieldType = ScdFieldType.BusinessKey,
                    DataType = DataType.Integer
                }
            }
        };

        var linkInfo = new DvEntityInsertInfo(dbModel.MetaObjects["Order_DetailsLink"], dbModel.DbInfo)
        {
            BusinessKeys =
            {
                new DbLayoutField
                {
                    Name = "$OrdersHub1_OrderID",
                    ColumnName = "$OrdersHub1_OrderID",
                    AllowsNull = false,
                    ScdFieldType = ScdFieldType.BusinessKey,
                    DataType = DataType.Integer
                },
                new DbLayoutField
                {
                    Name = "$ProductsHub1_ProductID",
                    ColumnName = "$ProductsHub1_ProductID",
                    AllowsNull = false,
                    ScdFieldType = ScdFieldType.BusinessKey,
                    DataType = DataType.Integer
                }
            }
        };

        // Each hub reached from the satellite through the link keeps only its own prefixed key
        // field, as in the self-link test.
        var ordersHubInfo = new DvEntityInsertInfo(dbModel.MetaObjects["OrdersHub"], dbModel.DbInfo)
        {
            BusinessKeys =
            {
                new DbLayoutField
                {
                    Name = "$OrdersHub1_OrderID",
                    ColumnName = "$OrdersHub1_OrderID",
                    AllowsNull = false,
                    ScdFieldType = ScdFieldType.BusinessKey,
                    DataType = DataType.Integer
                }
            }
        };

        var productsHubInfo = new DvEntityInsertInfo(dbModel.MetaObjects["ProductsHub"], dbModel.DbInfo)
        {
            BusinessKeys =
            {
                new DbLayoutField
                {
                    Name = "$ProductsHub1_ProductID",
                    ColumnName = "$ProductsHub1_ProductID",
                    AllowsNull = false,
                    ScdFieldType = ScdFieldType.BusinessKey,
                    DataType = DataType.Integer
                }
            }
        };

        // The expected set also includes this entity. Its three key fields mix types: the
        // CustomerID key is a string while the other two are integers.
        var brgInfo =
            new DvEntityInsertInfo(dbModel.MetaObjects["CustomersHub_OrdersHub_ProductsHub_EmployeesHub_BRG"], dbModel.DbInfo)
            {
                BusinessKeys =
                {
                    new DbLayoutField
                    {
                        Name = "$OrdersHub1_OrderID",
                        ColumnName = "$OrdersHub1_OrderID",
                        AllowsNull = false,
                        ScdFieldType = ScdFieldType.BusinessKey,
                        DataType = DataType.Integer
                    },
                    new DbLayoutField
                    {
                        Name = "$CustomersHub1_CustomerID",
                        ColumnName = "$CustomersHub1_CustomerID",
                        AllowsNull = false,
                        ScdFieldType = ScdFieldType.BusinessKey,
                        DataType = DataType.String
                    },
                    new DbLayoutField
                    {
                        Name = "$EmployeesHub1_EmployeeID",
                        ColumnName = "$EmployeesHub1_EmployeeID",
                        AllowsNull = false,
                        ScdFieldType = ScdFieldType.BusinessKey,
                        DataType = DataType.Integer
                    }
                }
            };

        var expected = new DvEntityInsertInfos(dbModel);

        // Five entries are expected from a single satellite start: this entity, the satellite, its
        // link and the two hubs that the link joins.
        expected.Infos.Add("CustomersHub_OrdersHub_ProductsHub_EmployeesHub_BRG", brgInfo);
        expected.Infos.Add("OrderDetailsSat", satelliteInfo);
        expected.Infos.Add("Order_DetailsLink", linkInfo);
        expected.Infos.Add("OrdersHub1", ordersHubInfo );
        expected.Infos.Add("ProductsHub1", productsHubInfo);

        var actual = DataVaultInsertInfoBuilder.BuildRecursively(dbModel, "OrderDetailsSat");

        DvInsertInfoAssert.AreEqual(expected, actual);
    }
}
