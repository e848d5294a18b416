using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Core.Database;
using Selmerel.Database;
using Selmerel.Edi;

namespace Selmerel.Tests.Languages;

/// <summary>
/// An X12 transaction set (009) checked by EdiVerifier against its dictionary: each segment reference loads its
/// segment and elements from the dialect's repository (the X12.Edi system file beside the application and a custom
/// file, both SQLite), element data types are checked against the X12 types of the embedded X12EdiTypes.xml, and a
/// segment that the dictionary does not hold is reported.
/// </summary>
[TestClass]
public class EdiTests
{
    private string _dir;
    private string _systemDb;
    private bool _createdSystemDb;
    private IDbProviderManager _previousProviders;

    [TestInitialize]
    public void Init()
    {
        // The repository's DatabaseInfos take their provider from the host's provider manager (057's
        // DbProviderManagerFreeToUse, not in the build yet): this one hands out the SQLite driver's provider.
        _previousProviders = JaldaLinContext.DbProvidersFreeToUse;
        JaldaLinContext.DbProvidersFreeToUse = new SqliteOnlyProviders();
        _dir = Path.Combine(Path.GetTempPath(), "edi_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(_dir);
        // EdiRepositoryManager insists on the dialect's system file beside the application.
        _systemDb = EdiRepositoryManager.GetDialectRepositoryPath("X12");
        if (!File.Exists(_systemDb))
        {
            EdiRepository.CreateDb(_systemDb);
            _createdSystemDb = true;
        }
    }

    [TestCleanup]
    public void Cleanup()
    {
        SqliteDbProvider.ClearPoolForFile(_systemDb);
        SqliteDbProvider.ClearPoolForFile(Path.Combine(_dir, "Custom.Edi"));
        if (_createdSystemDb)
            File.Delete(_systemDb);
        Directory.Delete(_dir, true);
        JaldaLinContext.DbProvidersFreeToUse = _previousProviders;
    }

    private sealed class SqliteOnlyProviders : IDbProviderManager
    {
        private readonly IDbProvider _sqlite = new SqliteDbProviderDriver().Provider;

        public IDbProvider GetDbProvider(DataProviderType providerType) =>
            providerType == DataProviderType.Sqlite ? _sqlite : throw new NotSupportedException(providerType.ToString());

        public IDbProvider GetArchiveProvider() => throw new NotSupportedException();
        public IDbProvider GetRepositoryProvider() => throw new NotSupportedException();
        public bool IsProviderLicensed(string providerType) => true;
        public bool IsProviderInstalled(string providerType) => true;
        public bool IsProviderNotReleased(string providerType) => false;
        public bool IsProviderPreview(string providerType) => false;
        public IEnumerable<DbProviderInfo> GetProviderInfos() => throw new NotSupportedException();
        public IEnumerable<DataProviderType> GetProviders(bool installedOnly = false) => new[] { DataProviderType.Sqlite };
        public DbProviderDiagnosticInfo CreateDiagnostic() => throw new NotSupportedException();
        public DbProviderInfo GetProviderInfo(string providerType) => throw new NotSupportedException();
        public DbProviderFactory GetFactory(DataProviderType providerType) => throw new NotSupportedException();
        public IDataModel GetDataModel(DatabaseInfo dbInfo) => throw new NotSupportedException();
        public string ConvertFromNaturalLanguageToSql(DatabaseInfo dbInfo, string command, bool useJsonFormat = true) => throw new NotSupportedException();
    }

    /// <summary>
    /// Saves the elements and a segment made of them to the custom repository, as the EDI designer does.
    /// </summary>
    private static EdiSegment SaveSegment(EdiPersister persister, string name, params EdiElement[] elements)
    {
        var segment = new EdiSegment { Name = name };
        for (int i = 0; i < elements.Length; i++)
        {
            persister.Save(elements[i]);
            segment.Nodes.Add(new EdiElementRef(elements[i], name + (i + 1).ToString("00")) { Repository = EdiRepositoryType.Custom });
        }
        persister.Save(segment);
        return segment;
    }

    private static EdiElement Element(string id, string type, int min, int max) =>
        new EdiElement { Name = id, EdiDataType = type, MinLength = min, MaxLength = max };

    private static EdiSegmentRef Ref(EdiSegment segment) => new EdiSegmentRef(segment) { Repository = EdiRepositoryType.Custom };

    [TestMethod]
    public void TransactionSetVerifiesAgainstDictionaryAndUnknownSegmentIsReported()
    {
        var custom = Path.Combine(_dir, "Custom.Edi");
        EdiRepository.CreateDb(custom);
        var persister = new EdiPersister("X12", "004010", custom);
        var st = SaveSegment(persister, "ST", Element("143", "ID", 3, 3), Element("329", "AN", 4, 9));
        var beg = SaveSegment(persister, "BEG", Element("353", "ID", 2, 2), Element("324", "AN", 1, 22), Element("373", "DT", 8, 8));
        var se = SaveSegment(persister, "SE", Element("96", "N0", 1, 10), Element("329", "AN", 4, 9));

        // An 850 transaction set: ST, BEG, SE from the dictionary.
        var message = new EdiMessage { Name = "850" };
        message.Nodes.Add(Ref(st));
        message.Nodes.Add(Ref(beg));
        message.Nodes.Add(Ref(se));
        var context = new VerificationContext();
        new EdiVerifier("X12", "004010", custom).Verify(message, context);
        Assert.AreEqual(0, context.Messages.Count, string.Join(Environment.NewLine, context.Messages.Select(m => m.Message)));

        // A segment the dictionary does not hold is reported, and only it.
        message.Nodes.Insert(2, new EdiSegmentRef { Name = "ZZZ", DictionaryItemName = "ZZZ", MaxOccurs = 1, Repository = EdiRepositoryType.Custom });
        context = new VerificationContext();
        new EdiVerifier("X12", "004010", custom).Verify(message, context);
        Assert.AreEqual(1, context.Messages.Count, string.Join(Environment.NewLine, context.Messages.Select(m => m.Message)));
        StringAssert.Contains(context.Messages[0].Message, "ZZZ");
        StringAssert.Contains(context.Messages[0].Message, "not found in Custom EDI repository");
    }

    [TestMethod]
    public void ElementWithDataTypeOutsideX12TypesIsReported()
    {
        var custom = Path.Combine(_dir, "Custom.Edi");
        EdiRepository.CreateDb(custom);
        var verifier = new EdiVerifier("X12", "004010", custom);

        var context = new VerificationContext();
        verifier.Verify(new EdiElement { Name = "373", EdiDataType = "DT", DataType = DataType.Date, MinLength = 8, MaxLength = 8 }, context);
        Assert.AreEqual(0, context.Messages.Count);

        verifier.Verify(new EdiElement { Name = "999", EdiDataType = "QQ", DataType = DataType.String, MinLength = 1, MaxLength = 5 }, context);
        Assert.AreEqual(1, context.Messages.Count);
        StringAssert.Contains(context.Messages[0].Message, "QQ");
    }

    [TestMethod]
    public void FourteenCharacterDateTimeWithAfternoonHourIsRead()
    {
        var converter = new EdiValueConverter((EdiDialectProvider)EdiDialectProvider.Create("X12"));
        var element = new EdiElement { Name = "373", EdiDataType = "DT", DataType = DataType.Date, MinLength = 14, MaxLength = 14 };

        Assert.IsTrue(converter.TryConvertDate(element, "20261213153000", out var value));
        Assert.AreEqual(new DateTime(2026, 12, 13, 15, 30, 0), value);
    }

    [TestMethod]
    public void TransactionTextIsNotCutToThirtyTwoCharacters()
    {
        var dbInfo = new DatabaseInfo { DataProvider = DataProviderType.Sqlite, Database = Path.Combine(_dir, "Txn.db") };
        var builder = new Selmerel.Oql.PersisterSqlCodeDomBuilder(typeof(EdiTxn), dbInfo);

        using var command = builder.BuildInsertCommandWithParams(typeof(EdiTxn));
        var text = command.Parameters.Cast<System.Data.IDbDataParameter>().Single(p => p.ParameterName.EndsWith("TxnText"));
        Assert.AreEqual(0, text.Size);

        var column = builder.BuildCreateTable(typeof(EdiTxn)).Columns.Single(c => c.Name == "TxnText");
        Assert.AreEqual(0, column.ColumnType.Length);
    }
}
