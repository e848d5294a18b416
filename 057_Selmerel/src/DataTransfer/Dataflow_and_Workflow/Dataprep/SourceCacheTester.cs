/*
 * MSTest cases for the reader caches. Each test deposits a reader built from one Excel source
 * action into a ReaderCache, SessionCache or SourceCache, reads it back, and compares the cached
 * BinaryRecordReader's Meta with the layout meta of the original reader. The shared action and
 * reader are built once by static initializers. The reader field uses the action field declared
 * above it, which works because static field initializers run in textual order. One test checks
 * that a cache with nothing deposited gives no meta.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using GemBox.Spreadsheet;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;

[TestClass]
public class SourceCacheTester
{
    private static readonly FlowDocumentItemAction TestExcelSourceAction = CreateTestExcelSourceAction();

    private static readonly IReader ReaderForTestExcelSourceAction = GetReaderForAction(TestExcelSourceAction);

    /// <summary>
    /// These are constants fixed at compile time, so CreateTestExcelSourceAction can use them even
    /// though they are declared after the static fields that call it.
    /// </summary>
    private const string TestFilePath = @"C:\Users\jdoe\Desktop\Files\Source Files\Excel\Customers_Sales.xls";
    private const string FreeLimitedKey = "FREE-LIMITED-KEY";
    private const string TestActionName = "ExcelTest";

    [TestMethod]
    public void DepositReaderForReaderCache_WithValidLayout_ReturnsSameMeta()
    {
        var readerCacheOptions = new ReaderCacheOptions
        {
            MaxCacheReaders = 10,
            MaxCacheSessions = 10,
            MaxRecordCount = 100000,
            ReaderRetentionTime = TimeSpan.FromMinutes(10),
            SessionRetentionTime = TimeSpan.FromMinutes(10),
            SessionId = Guid.NewGuid()
        };

        var readerCache = new ReaderCache(readerCacheOptions);
        readerCache.DepositReader(TestExcelSourceAction, ReaderForTestExcelSourceAction);

        var reader = readerCache.GetCacheReader(TestExcelSourceAction);

        Assert.AreEqual(
            (ReaderForTestExcelSourceAction as BaseReader)?.Layout.Meta,
            (reader as BinaryRecordReader)?.Meta
        );
    }

    [TestMethod]
    public void GetReader_WithoutDepositing_ReturnsNull()
    {
        var readerCacheOptions = new ReaderCacheOptions
        {
            MaxCacheReaders = 10,
            MaxCacheSessions = 10,
            MaxRecordCount = 100000,
            ReaderRetentionTime = TimeSpan.FromMinutes(10),
            SessionRetentionTime = TimeSpan.FromMinutes(10),
            SessionId = Guid.NewGuid()
        };

        var readerCache = new ReaderCache(readerCacheOptions);

        var reader = readerCache.GetCacheReader(TestExcelSourceAction);
        // Passes when the cache returns null or any reader that is not a BinaryRecordReader.
        Assert.IsNull((reader as BinaryRecordReader)?.Meta);
    }

    [TestMethod]
    public void DepositReaderForSessionCache_WithValidLayout_ReturnsSameMeta()
    {
        // The session cache is keyed by a fresh GUID, so no other test's deposits are visible to
        // it.
        var sessionCache = new SessionCache { SessionGuid = Guid.NewGuid() };

        sessionCache.DepositReader(TestExcelSourceAction, ReaderForTestExcelSourceAction);

        var reader = sessionCache.GetReader(TestExcelSourceAction);

        Assert.AreEqual(
            (ReaderForTestExcelSourceAction as BaseReader)?.Layout.Meta,
            (reader as BinaryRecordReader)?.Meta
        );
    }

    [TestMethod]
    public void DepositReaderForSourceCache_WithValidLayout_ReturnsSameMeta()
    {
        // The source cache is bound to the action up front, so DepositReader takes only the
        // reader.
        var sourceCache = new SourceCache { Action = TestExcelSourceAction };

        sourceCache.DepositReader(ReaderForTestExcelSourceAction);

        var reader = sourceCache.GetReader(TestExcelSourceAction);

        Assert.AreEqual(
            (ReaderForTestExcelSourceAction as BaseReader)?.Layout.Meta,
            (reader as BinaryRecordReader)?.Meta
        );
    }

    private static IReader GetReaderForAction(FlowDocumentItemAction action)
    {
        // The direct cast throws InvalidCastException if the processor does not implement IReader.
        return (IReader)action.CreateProcessor();
    }

    private static FlowDocumentItemAction CreateTestExcelSourceAction()
    {
        var action = new FlowDocumentItemAction("ExcelSource", TestActionName);

        // GemBox needs a license key set before its spreadsheet classes are used, so this call
        // comes before the layout is built.
        SpreadsheetInfo.SetLicense(FreeLimitedKey);

        var itemData = new DataflowItemDataSourceExcel { FilePath = TestFilePath };
        // Building the layout before attaching it gives the reader a Layout.Meta for the tests to
        // compare against.
        itemData.BuildLayout();
        action.ItemData = itemData;

        return action;
    }
}
