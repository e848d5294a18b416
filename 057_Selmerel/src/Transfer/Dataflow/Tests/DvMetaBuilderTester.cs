/*
 * Unit tests that load stored data-vault models and check the column layout
 * DataVaultInboundMetaBuilder2 produces for one named hub, link or satellite in each model. Each
 * test writes an expected DbLayout by hand, builds the real layout from the model and an item
 * name, and compares the two through DbLayoutAssert. Six of the seven tests take the two
 * load-metadata columns from GetNonKeyFields and insert them into the expected list at the
 * position the builder puts them. The plain satellite test writes those columns out inline
 * instead. LoadDataModel is inherited from the DataModelItemTester base class.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.DataModel.Extensions;
using Selmerel.DataTransfer.DataVault;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Transfer.Dataflow.Tests;

/// <summary>
/// Each test loads its own model file and creates its own builder. Apart from the static metadata
/// helper, tests share nothing, so they can run in any order.
/// </summary>
[TestClass]
public class DvMetaBuilderTester : DataModelItemTester
{
    /// <summary>
    /// A hub layout is expected to hold the load metadata, then the business key CustomerID as a
    /// Reference column, then the hub key Customers_Key. The hub key is typed String even though
    /// the business key it belongs to is Integer.
    /// </summary>
    [TestMethod]
    [Description("Tests the basic hub build")]
    public void TestHubBaseBuild()
    {
        // The same model file is used for the plain hub, satellite and link tests; each test picks
        // a different item out of it.
        var dvModel = LoadDataModel("CustomersCities_NW_DV.Mdl");

        var expectedDbLayout = new DbLayout
        {
            Fields = new LayoutFieldList
            {
                new DbLayoutField { Name = "CustomerID", ColumnName = "CustomerID", AllowsNull = false, DataType = DataType.Integer, ScdFieldType = ScdFieldType.Reference},
                new DbLayoutField { Name = "Customers_Key", ColumnName = "Customers_Key", AllowsNull = false, DataType = DataType.String, ScdFieldType = ScdFieldType.DvHubKey},
            }
        };


        // Inserting both metadata fields at index 0, one after the other, reverses them. LoadSrc
        // goes to 0, then LoadedDate goes to 0 and pushes LoadSrc to 1, giving LoadedDate,
        // LoadSrc, CustomerID, Customers_Key.
        GetNonKeyFields().ForEach(f => expectedDbLayout.Fields.Insert(0, f));

        // The second argument names the item within the loaded model whose layout Build produces,
        // here the hub.
        var builder = new DataVaultInboundMetaBuilder2(dvModel, "CustomersHub");
        var layout = builder.Build();
        DbLayoutAssert.AreEqual(expectedDbLayout, layout);
    }

    /// <summary>
    /// A satellite layout lists every descriptive source column as SCD1, then LoadedDate and
    /// LoadSrc, then the parent hub key and a reference to the hub's business key. The reference
    /// name joins a '$' prefix, the hub name, an occurrence number and the source column, as in
    /// $CustomersHub1_CustomerID. Source columns named ValidFrom and ValidTo stay ordinary SCD1
    /// columns.
    /// </summary>
    [TestMethod]
    [Description("Tests the basic satellite build")]
    public void TestSatelliteBaseBuild()
    {
        var dvModel = LoadDataModel("CustomersCities_NW_DV.Mdl");

        // Fields uses a nested collection initializer without new, which calls Add on the list
        // DbLayout already holds, so it depends on DbLayout creating Fields itself. The metadata
        // columns appear in the same LoadedDate, LoadSrc order that the other tests get from
        // reversed insertion.
        var expectedDbLayout = new DbLayout
        {
            Fields =
            {
                new DbLayoutField { Name = "CustomerName", ColumnName = "CustomerName", AllowsNull = false, DataType = DataType.String, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "BillToCustomerID", ColumnName = "BillToCustomerID", AllowsNull = false, DataType = DataType.Integer, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "CustomerCategoryID", ColumnName = "CustomerCategoryID", AllowsNull = false, DataType = DataType.Integer, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "BuyingGroupID", ColumnName = "BuyingGroupID", AllowsNull = true, DataType = DataType.Integer, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "PrimaryContactPersonID", ColumnName = "PrimaryContactPersonID", AllowsNull = false, DataType = DataType.Integer, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "AlternateContactPersonID", ColumnName = "AlternateContactPersonID", AllowsNull = true, DataType = DataType.Integer, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "DeliveryMethodID", ColumnName = "DeliveryMethodID", AllowsNull = false, DataType = DataType.Integer, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "CreditLimit", ColumnName = "CreditLimit", AllowsNull = true, DataType = DataType.Real, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "AccountOpenedDate", ColumnName = "AccountOpenedDate", AllowsNull = false, DataType = DataType.Date,ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "StandardDiscountPercentage", ColumnName = "StandardDiscountPercentage", AllowsNull = false, DataType = DataType.Real, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "IsStatementSent", ColumnName = "IsStatementSent", AllowsNull = false, DataType = DataType.Boolean, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "IsOnCreditHold", ColumnName = "IsOnCreditHold", AllowsNull = false, DataType = DataType.Boolean, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "PaymentDays", ColumnName = "PaymentDays", AllowsNull = false, DataType = DataType.Integer, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "PhoneNumber", ColumnName = "PhoneNumber", AllowsNull = false, DataType = DataType.String, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "FaxNumber", ColumnName = "FaxNumber", AllowsNull = false, DataType = DataType.String, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "DeliveryRun", ColumnName = "DeliveryRun", AllowsNull = true, DataType = DataType.String, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "RunPosition", ColumnName = "RunPosition", AllowsNull = true, DataType = DataType.String, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "WebsiteURL", ColumnName = "WebsiteURL", AllowsNull = false, DataType = DataType.String, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "DeliveryAddressLine1", ColumnName = "DeliveryAddressLine1", AllowsNull = false, DataType = DataType.String, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "DeliveryAddressLine2", ColumnName = "DeliveryAddressLine2", AllowsNull = true, DataType = DataType.String, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "DeliveryPostalCode", ColumnName = "DeliveryPostalCode", AllowsNull = false, DataType = DataType.String, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "PostalAddressLine1", ColumnName = "PostalAddressLine1", AllowsNull = false, DataType = DataType.String, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "PostalAddressLine2", ColumnName = "PostalAddressLine2", AllowsNull = true, DataType = DataType.String, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "PostalPostalCode", ColumnName = "PostalPostalCode", AllowsNull = false, DataType = DataType.String, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "LastEditedBy", ColumnName = "LastEditedBy", AllowsNull = false, DataType = DataType.Integer, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "ValidFrom", ColumnName = "ValidFrom", AllowsNull = false, DataType = DataType.Date, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "ValidTo", ColumnName = "ValidTo", AllowsNull = false, DataType = DataType.Date, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "LoadedDate", ColumnName = "LoadedDate", AllowsNull = false, DataType = DataType.Date, ScdFieldType = ScdFieldType.CreatedDate},
                new DbLayoutField { Name = "LoadSrc", ColumnName = "LoadSrc", AllowsNull = false, DataType = DataType.String, ScdFieldType = ScdFieldType.RecordSource},
                new DbLayoutField { Name = "Customers_Key", ColumnName = "Customers_Key", AllowsNull = false, DataType = DataType.String, ScdFieldType = ScdFieldType.DvHubKey},
                new DbLayoutField { Name = "$CustomersHub1_CustomerID", ColumnName = "$CustomersHub1_CustomerID", AllowsNull = false, DataType = DataType.Integer, ScdFieldType = ScdFieldType.Reference}
            }
        };

        var builder = new DataVaultInboundMetaBuilder2(dvModel, "CustomersSat");
        DbLayoutAssert.AreEqual(expectedDbLayout, builder.Build());
    }

    /// <summary>
    /// A satellite attached to a link takes the link key, OrderDetails_Key, as its hub key and
    /// carries one reference per hub the link joins, here orders and products.
    /// </summary>
    [TestMethod]
    [Description("Tests a satellite attached to link")]
    public void TestLinkSatelliteBuild()
    {
        var dvModel = LoadDataModel("RewriteCheck_DV.Mdl");

        // The three payload fields come first. Positions 0 to 2 are therefore fixed, and the key
        // fields after them are shifted when the metadata is inserted below.
        var expectedDbLayout = new DbLayout
        {
            Fields = new LayoutFieldList
            {
                new DbLayoutField
                {
                    Name = "UnitPrice", ColumnName = "UnitPrice", AllowsNull = false, DataType = DataType.Decimal,
                    ScdFieldType = ScdFieldType.SCD1
                },
                new DbLayoutField
                {
                    Name = "Quantity", ColumnName = "Quantity", AllowsNull = false, DataType = DataType.Integer,
                    ScdFieldType = ScdFieldType.SCD1
                },
                new DbLayoutField
                {
                    Name = "Discount", ColumnName = "Discount", AllowsNull = false, DataType = DataType.Decimal,
                    ScdFieldType = ScdFieldType.SCD1
                },
                new DbLayoutField
                {
                    Name = "OrderDetails_Key", ColumnName = "OrderDetails_Key", AllowsNull = false,
                    DataType = DataType.String, ScdFieldType = ScdFieldType.DvHubKey
                },
                new DbLayoutField
                {
                    Name = "$OrdersHub1_OrderID", ColumnName = "$OrdersHub1_OrderID", AllowsNull = false,
                    DataType = DataType.Integer, ScdFieldType = ScdFieldType.Reference
                },
                new DbLayoutField
                {
                    Name = "$ProductsHub1_ProductID", ColumnName = "$ProductsHub1_ProductID", AllowsNull = false,
                    DataType = DataType.Integer, ScdFieldType = ScdFieldType.Reference
                }
            }
        };
        // Index 3 places the metadata right after the three payload fields. LoadSrc lands at 3,
        // then LoadedDate at 3 pushes it to 4, which leaves OrderDetails_Key at 5.
        GetNonKeyFields().ForEach(f => expectedDbLayout.Fields.Insert(3, f));

        var builder = new DataVaultInboundMetaBuilder2(dvModel, "OrderDetailsSat");
        var result = builder.Build();
        DbLayoutAssert.AreEqual(expectedDbLayout, result);
    }

    /// <summary>
    /// When the same hub appears twice in a link, each occurrence gets its own reference, numbered
    /// CitiesHub1 and CitiesHub2, both for CityID. A link layout has no payload columns: only
    /// metadata, the link key and the references.
    /// </summary>
    [TestMethod]
    [Description("Tests the basic link build")]
    public void TestLinkBaseBuild()
    {
        var dvModel = LoadDataModel("CustomersCities_NW_DV.Mdl");

        var expectedDbLayout = new DbLayout
        {
            Fields = new LayoutFieldList
            {
                new DbLayoutField { Name = "CitiesCitiesCustomers_Key", ColumnName = "CitiesCitiesCustomers_Key", AllowsNull = false, DataType = DataType.String, ScdFieldType = ScdFieldType.DvHubKey},
                new DbLayoutField { Name = "$CitiesHub1_CityID", ColumnName = "$CitiesHub1_CityID", AllowsNull = false, DataType = DataType.Integer, ScdFieldType = ScdFieldType.Reference},
                new DbLayoutField { Name = "$CitiesHub2_CityID", ColumnName = "$CitiesHub2_CityID", AllowsNull = false, DataType = DataType.Integer, ScdFieldType = ScdFieldType.Reference},
                new DbLayoutField { Name = "$CustomersHub1_CustomerID", ColumnName = "$CustomersHub1_CustomerID", AllowsNull = false, DataType = DataType.Integer, ScdFieldType = ScdFieldType.Reference},
            }
        };
        // As in the hub test, index 0 puts LoadedDate then LoadSrc ahead of the link key.
        GetNonKeyFields().ForEach(f => expectedDbLayout.Fields.Insert(0, f));

        var builder = new DataVaultInboundMetaBuilder2(dvModel, "CitiesCitiesCustomersLink");
        var layout = builder.Build();
        DbLayoutAssert.AreEqual(expectedDbLayout, layout);
    }

    /// <summary>
    /// Besides its hub references, a transactional link carries a TransactionNumber column,
    /// ORDERSId, after the references. Reference types follow each hub's business key, so
    /// CUSTOMERID is String and the other two are Integer. The expected reference order, CUSTOMERS
    /// then SHIPPERS then EMPLOYEES, differs from the order of hub names in the link's name.
    /// </summary>
    [TestMethod]
    [Description("Tests transactional link build")]
    public void TestTransactionalLinkBuild()
    {
        var dvModel = LoadDataModel("TransactionalLink.Mdl");

        var expectedDbLayout = new DbLayout
        {
            Fields = new LayoutFieldList
            {
                new DbLayoutField { Name = "CUSTOMERSEMPLOYEESSHIPPERSORDERS_Key", ColumnName = "CUSTOMERSEMPLOYEESSHIPPERSORDERS_Key", AllowsNull = false, DataType = DataType.String, ScdFieldType = ScdFieldType.DvHubKey},
                new DbLayoutField { Name = "$CUSTOMERSHub1_CUSTOMERID", ColumnName = "$CUSTOMERSHub1_CUSTOMERID", AllowsNull = false, DataType = DataType.String, ScdFieldType = ScdFieldType.Reference},
                new DbLayoutField { Name = "$SHIPPERSHub1_SHIPPERID", ColumnName = "$SHIPPERSHub1_SHIPPERID", AllowsNull = false, DataType = DataType.Integer, ScdFieldType = ScdFieldType.Reference},
                new DbLayoutField { Name = "$EMPLOYEESHub1_EMPLOYEEID", ColumnName = "$EMPLOYEESHub1_EMPLOYEEID", AllowsNull = false, DataType = DataType.Integer, ScdFieldType = ScdFieldType.Reference},
                new DbLayoutField { Name = "ORDERSId", ColumnName = "ORDERSId", AllowsNull = false, DataType = DataType.String, ScdFieldType = ScdFieldType.TransactionNumber},
            }
        };
        // Index 0 again yields LoadedDate, LoadSrc at the front, because a transactional link has
        // no payload fields ahead of its key.
        GetNonKeyFields().ForEach(f => expectedDbLayout.Fields.Insert(0, f));

        var builder = new DataVaultInboundMetaBuilder2(dvModel, "CUSTOMERSEMPLOYEESSHIPPERSORDERSLink");
        var layout = builder.Build();
        DbLayoutAssert.AreEqual(expectedDbLayout, layout);
    }

    /// <summary>
    /// A satellite over a transactional link expects nullable SCD1 payload, then the metadata, then
    /// ORDERSLink_Key as hub key. References to EMPLOYEES and SHIPPERS follow, and CUSTOMERID comes
    /// last as a TransactionNumber column rather than a Reference.
    /// </summary>
    [TestMethod]
    [Description("Tests transactional satellite build")]
    public void TestTransactionalSatelliteBuild()
    {
        // This model differs from the one in the transactional link test, so the field names and
        // key naming here are checked against a separate model file.
        var dvModel = LoadDataModel("Northwind_TransactionalLink.Mdl");

        var expectedDbLayout = new DbLayout
        {
            Fields = new LayoutFieldList
            {
                new DbLayoutField { Name = "ORDERDATE", ColumnName = "ORDERDATE", AllowsNull = true, DataType = DataType.Date, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "REQUIREDDATE", ColumnName = "REQUIREDDATE", AllowsNull = true, DataType = DataType.Date, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "SHIPPEDDATE", ColumnName = "SHIPPEDDATE", AllowsNull = true, DataType = DataType.Date, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "FREIGHT", ColumnName = "FREIGHT", AllowsNull = true, DataType = DataType.Real, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "SHIPNAME", ColumnName = "SHIPNAME", AllowsNull = true, DataType = DataType.String, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "SHIPADDRESS", ColumnName = "SHIPADDRESS", AllowsNull = true, DataType = DataType.String, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "SHIPCITY", ColumnName = "SHIPCITY", AllowsNull = true, DataType = DataType.String, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "SHIPREGION", ColumnName = "SHIPREGION", AllowsNull = true, DataType = DataType.String, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "SHIPPOSTALCODE", ColumnName = "SHIPPOSTALCODE", AllowsNull = true, DataType = DataType.String, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "SHIPCOUNTRY", ColumnName = "SHIPCOUNTRY", AllowsNull = true, DataType = DataType.String, ScdFieldType = ScdFieldType.SCD1},
                new DbLayoutField { Name = "ORDERSLink_Key", ColumnName = "ORDERSLink_Key", AllowsNull = false, DataType = DataType.String, ScdFieldType = ScdFieldType.DvHubKey},
                new DbLayoutField { Name = "$EMPLOYEESHub1_EMPLOYEEID", ColumnName = "$EMPLOYEESHub1_EMPLOYEEID", AllowsNull = false, DataType = DataType.Integer, ScdFieldType = ScdFieldType.Reference},
                new DbLayoutField { Name = "$SHIPPERSHub1_SHIPPERID", ColumnName = "$SHIPPERSHub1_SHIPPERID", AllowsNull = false, DataType = DataType.Integer, ScdFieldType = ScdFieldType.Reference},
                new DbLayoutField { Name = "CUSTOMERID", ColumnName = "CUSTOMERID", AllowsNull = false, DataType = DataType.String, ScdFieldType = ScdFieldType.TransactionNumber}
            }
        };
        // Index 10 is just past the ten payload fields, so LoadedDate and LoadSrc sit at positions
        // 10 and 11, directly before ORDERSLink_Key.
        GetNonKeyFields().ForEach(f => expectedDbLayout.Fields.Insert(10, f));

        var builder = new DataVaultInboundMetaBuilder2(dvModel, "ORDERSSat");
        var layout = builder.Build();
        DbLayoutAssert.AreEqual(expectedDbLayout, layout);
    }

    [TestMethod]
    [Description("Tests link loaded with effectivity satellite")]
    public void TestLinkWithEffectivitySatelliteBuild()
    {
        // Building "CustomersCitiesLink" from this model is expected to add effectivity columns to the
        // link layout.
        var dvModel = LoadDataModel("NW_Product_DV.Mdl");

        // The effectivity columns follow the references: EffectiveFrom typed as EffectiveDate and
        // EffectiveTo as ExpirationDate, both non-null Date.
        var expectedDbLayout = new DbLayout
        {
            Fields = new LayoutFieldList
            {
                new DbLayoutField { Name = "CustomersCities_Key", ColumnName = "CustomersCities_Key", AllowsNull = false, DataType = DataType.String, ScdFieldType = ScdFieldType.DvHubKey},
                new DbLayoutField { Name = "$CustomersHub1_CustomerID", ColumnName = "$CustomersHub1_CustomerID", AllowsNull = false, DataType = DataType.Integer, ScdFieldType = ScdFieldType.Reference},
                new DbLayoutField { Name = "$CitiesHub1_CityID", ColumnName = "$CitiesHub1_CityID", AllowsNull = false, DataType = DataType.Integer, ScdFieldType = ScdFieldType.Reference},
                new DbLayoutField { Name = "EffectiveFrom", ColumnName = "EffectiveFrom", AllowsNull = false, DataType = DataType.Date, ScdFieldType = ScdFieldType.EffectiveDate},
                new DbLayoutField { Name = "EffectiveTo", ColumnName = "EffectiveTo", AllowsNull = false, DataType = DataType.Date, ScdFieldType = ScdFieldType.ExpirationDate},
            }
        };
        // Index 0 puts the metadata first. The effectivity columns stay last, after the two hub
        // references.
        GetNonKeyFields().ForEach(f => expectedDbLayout.Fields.Insert(0, f));

        var builder = new DataVaultInboundMetaBuilder2(dvModel, "CustomersCitiesLink");
        var layout = builder.Build();
        DbLayoutAssert.AreEqual(expectedDbLayout, layout);
    }

    /// <summary>
    /// Each call returns a new array of new field objects, so the insertions in one test never
    /// share instances with another test's expected layout. The order is LoadSrc then LoadedDate,
    /// and callers that insert each item at one fixed index end up with LoadedDate first.
    /// </summary>
    private static IEnumerable<BaseField> GetNonKeyFields()
    {
        return new DbLayoutField[]
        {
            new DbLayoutField { Name = "LoadSrc", ColumnName = "LoadSrc", AllowsNull = false, DataType = DataType.String, ScdFieldType = ScdFieldType.RecordSource},
            new DbLayoutField { Name = "LoadedDate", ColumnName = "LoadedDate", AllowsNull = false, DataType = DataType.Date, ScdFieldType = ScdFieldType.CreatedDate}
        };
    }
}
