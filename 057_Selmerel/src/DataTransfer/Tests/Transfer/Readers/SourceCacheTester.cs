/*
 * Tests that a reader put into a ReaderCache, SessionCache or SourceCache comes back with the same
 * layout metadata as the reader that was deposited, and that a ReaderCache with nothing deposited
 * gives back no metadata. Each test builds an Excel source action over a fixed spreadsheet on a
 * network share. It creates the reader from that action's processor and picks a new cache file
 * path, named with a fresh GUID, under a shared cache directory. A separate test method deletes
 * whatever files it can in that directory.
 */
using System;
using System.IO;
using Selmerel.Core.Xlsx;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using GemBox.Spreadsheet;

namespace Selmerel.DataTransfer.Tests.Transfer.Readers
{
    [TestClass]
    public class SourceCacheTester
    {
        /// <summary>
        /// The spreadsheet every test action reads; the tests need read access to this share.
        /// </summary>
        private const string TestFilePath = @"\\fileserver.example\share\general\tester\Unit Test Files\Customers_Sales.xls";
        /// <summary>
        /// Every generated cache file path is placed under this directory, and RemoveTempCacheFiles
        /// empties it.
        /// </summary>
        private const string ReaderCacheDirectoryPath = @"\\fileserver.example\share\general\tester\Unit Test Files\Reader Cache\";
        private const string CacheFileNamePrefix = "Cache";
        private const string CacheFileNameExtension = "tmp1";
        /// <summary>
        /// Passed to GemBox SpreadsheetInfo.SetLicense each time a test action is built.
        /// </summary>
        private const string FreeLimitedKey = "FREE-LIMITED-KEY";
        private const string TestActionName = "ExcelTest";
        
        
        [TestMethod]
        public void DepositReaderForReaderCache_WithValidLayout_ReturnsSameMeta()
        {
            // The deposited properties hold a different action instance, built the same way, so
            // this lookup uses an equally built but distinct action.
            var testActionItemItem = GetTestExcelSourceAction();
            var readerCache = GetTestReaderCache();
            var properties = GetReaderProperties();
            readerCache.DepositReader(properties);

            var returnedReader = readerCache.GetCacheReader(testActionItemItem);

            Assert.AreEqual((properties.Reader as BaseReader)?.Layout.Meta, (returnedReader as BinaryRecordReader)?.Meta);
        }

        [TestMethod]
        public void GetReader_WithoutDepositing_ReturnsNull()
        {
            var readerCache = GetTestReaderCache();
            var actionItem = GetTestExcelSourceAction();

            var returnedReader = readerCache.GetCacheReader(actionItem);

            // Passes when the returned reader is null, is not a BinaryRecordReader, or has a null
            // Meta.
            Assert.IsNull((returnedReader as BinaryRecordReader)?.Meta);
        }

        [TestMethod]
        public void DepositReaderForSessionCache_WithValidLayout_ReturnsSameMeta()
        {
            var testActionItemItem = GetTestExcelSourceAction();
            // Built with only a new session GUID and no cache options, unlike the ReaderCache
            // tests.
            var sessionCache = new SessionCache
            {
                SessionGuid = Guid.NewGuid()
            };

            var properties = GetReaderProperties();
            sessionCache.DepositReader(properties);

            var returnedReader = sessionCache.GetReader(testActionItemItem);
            Assert.AreEqual((properties.Reader as BaseReader)?.Layout.Meta, (returnedReader as BinaryRecordReader)?.Meta);
        }

        [TestMethod]
        public void DepositReaderForSourceCache_WithValidLayout_ReturnsSameMeta()
        {
            var testActionItemItem = GetTestExcelSourceAction();
            // The cache is bound to the same action instance that is later used for the lookup.
            var sourceCache = new SourceCache
            {
                Action = testActionItemItem
            };

            var reader = GetReaderForAction(testActionItemItem);
            var tempCacheFilePath = GetCacheFilePath();

            // The reader is written to a new cache file path, so runs do not reuse an earlier
            // file.
            sourceCache.DepositReader(reader, tempCacheFilePath);
            var returnedReader = sourceCache.GetReader(testActionItemItem);

            Assert.AreEqual((reader as BaseReader)?.Layout.Meta, (returnedReader as BinaryRecordReader)?.Meta);
        }

        [TestMethod]
        public void RemoveTempCacheFiles()
        {
            var tempDir = new DirectoryInfo(ReaderCacheDirectoryPath);
            var testFiles = tempDir.GetFiles();

            foreach (var file in testFiles)
            {
                try
                {
                    // Only files directly in the directory are deleted; subdirectories are left
                    // alone.
                    file.Delete();
                }
                catch (IOException)
                {
                    // A file that raises IOException, for example because it is still open, is
                    // skipped so the rest are still tried; other exception types are not caught
                    // and fail the test.
                    continue;
                }
            }
        }

        private static ReaderCache GetTestReaderCache()
        {
            var cacheOptions = CreateTestReaderOptions();

            return new ReaderCache(cacheOptions);
        }

        private static ReaderProperties GetReaderProperties()
        {
            // Each call produces a new path, so the properties never share a cache file with
            // another test.
            var cacheFilePath = GetCacheFilePath();
            var action = GetTestExcelSourceAction();
            var reader = GetReaderForAction(action);

            var properties = new ReaderProperties(action, reader, cacheFilePath);
            return properties;
        }

        private static string GetCacheFilePath()
        {
            // Gives names of the form "Cache" + GUID + ".tmp1", e.g. Cache<guid>.tmp1.
            var cacheFileName = CacheFileNamePrefix + Guid.NewGuid() + "." + CacheFileNameExtension;
            var cacheFilePath = FilePath.Combine(ReaderCacheDirectoryPath, cacheFileName);
            return cacheFilePath;
        }

        private static IReader GetReaderForAction(FlowDocumentItemAction action)
        {
            // The cast throws InvalidCastException if the action's processor does not implement
            // IReader.
            return (IReader)action.CreateProcessor();
        }

        private static FlowDocumentItemAction GetTestExcelSourceAction()
        {
            var action = new FlowDocumentItemAction("ExcelSource", TestActionName);
            // The license is set on every call, before the layout is built from the spreadsheet.
            SpreadsheetInfo.SetLicense(FreeLimitedKey);
            var readerItemData = new DataflowItemDataSourceExcel
            {
                FilePath = TestFilePath,
            };
            readerItemData.BuildLayout();
            action.ItemData = readerItemData;
            return action;
        }

        private static ReaderCacheOptions CreateTestReaderOptions()
        {
            // Each call gets a new SessionId, so every ReaderCache test starts in its own session.
            return new ReaderCacheOptions
            {
                MaxCacheReaders = 10,
                MaxCacheSessions = 10,
                MaxRecordCount = 100000,
                ReaderRetentionTime = TimeSpan.FromMinutes(10),
                SessionRetentionTime = TimeSpan.FromMinutes(10),
                SessionId = Guid.NewGuid(),
            };
        }
    }
}
