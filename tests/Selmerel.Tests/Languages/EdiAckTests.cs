using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Core.Database;
using Selmerel.Database;
using Selmerel.Edi;
using Selmerel.Transfer;

namespace Selmerel.Tests.Languages;

/// <summary>
/// An X12 850 interchange read by the 997 acknowledgement builder (X12AckBuilder997 over X12Validator and
/// EdiValidator, which parses each transaction set with EdiTextParser): the 997 written acknowledges the group
/// (AK1) and the transaction set (AK2/AK5), and AK9 counts it as accepted. The dictionary (envelope, 850 and 997
/// segments) is saved with EdiPersister into the X12 repository file beside the application, as EdiTests does.
/// </summary>
[TestClass]
public class EdiAckTests
{
    private string _dir;
    private string _systemDb;
    private IDbProviderManager _previousProviders;

    [TestInitialize]
    public void Init()
    {
        _systemDb = EdiRepositoryManager.GetDialectRepositoryPath("X12");
        if (File.Exists(_systemDb))
            Assert.Inconclusive("An X12 EDI repository is installed beside the application; this test writes its own.");
        _previousProviders = JaldaLinContext.DbProvidersFreeToUse;
        JaldaLinContext.DbProvidersFreeToUse = new SqliteOnlyProviders();
        _dir = Path.Combine(Path.GetTempPath(), "ediack_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(_dir);
        EdiRepository.CreateDb(_systemDb);
    }

    [TestCleanup]
    public void Cleanup()
    {
        if (_dir == null)
            return;
        SqliteDbProvider.ClearPoolForFile(_systemDb);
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

    /// <summary>Saves the elements and a segment made of them (element i is named SEGMENT0i), as the EDI designer does.</summary>
    private static EdiSegment Segment(EdiPersister persister, string name, params (string Id, string Type, int Min, int Max)[] elements)
    {
        var segment = new EdiSegment { Name = name };
        for (int i = 0; i < elements.Length; i++)
        {
            var element = new EdiElement
            {
                Name = elements[i].Id, EdiDataType = elements[i].Type, MinLength = elements[i].Min, MaxLength = elements[i].Max,
                DataType = elements[i].Type switch { "DT" => DataType.Date, "TM" => DataType.Time, "N0" => DataType.Integer, _ => DataType.String }
            };
            persister.Save(element);
            segment.Nodes.Add(new EdiElementRef(element, name + (i + 1).ToString("00")) { Repository = EdiRepositoryType.System });
        }
        persister.Save(segment);
        return segment;
    }

    private static void Message(EdiPersister persister, string name, params EdiSegment[] segments)
    {
        var message = new EdiMessage { Name = name };
        foreach (var segment in segments)
            message.Nodes.Add(new EdiSegmentRef(segment) { Repository = EdiRepositoryType.System });
        persister.Save(message);
    }

    /// <summary>
    /// Saves the dictionary (envelope, 850 and a flat 997) into the dialect's repository file, writes the interchange
    /// with the given 850 body and builds its 997 as EdiAckBuilder.Build does for "997" (EdiAckBuilder.cs is not in
    /// the build yet); returns the acknowledgement text.
    /// </summary>
    private string BuildAck(string purchaseOrder)
    {
        // Without a custom repository the persister saves into the dialect's repository file.
        var persister = new EdiPersister("X12", "004010");
        Segment(persister, "ISA", ("I01", "ID", 2, 2), ("I02", "AN", 10, 10), ("I03", "ID", 2, 2), ("I04", "AN", 10, 10),
            ("I05", "ID", 2, 2), ("I06", "AN", 15, 15), ("I05", "ID", 2, 2), ("I07", "AN", 15, 15), ("I08", "DT", 6, 6),
            ("I09", "TM", 4, 4), ("I10", "ID", 1, 1), ("I11", "ID", 5, 5), ("I12", "N0", 9, 9), ("I13", "ID", 1, 1),
            ("I14", "ID", 1, 1), ("I15", "AN", 1, 1));
        Segment(persister, "GS", ("479", "ID", 2, 2), ("142", "AN", 2, 15), ("124", "AN", 2, 15), ("373", "DT", 8, 8),
            ("337", "TM", 4, 8), ("28", "N0", 1, 9), ("455", "ID", 1, 2), ("480", "AN", 1, 12));
        Segment(persister, "GE", ("97", "N0", 1, 6), ("28", "N0", 1, 9));
        Segment(persister, "IEA", ("I16", "N0", 1, 5), ("I12", "N0", 9, 9));
        var st = Segment(persister, "ST", ("143", "ID", 3, 3), ("329", "AN", 4, 9));
        var se = Segment(persister, "SE", ("96", "N0", 1, 10), ("329", "AN", 4, 9));
        var beg = Segment(persister, "BEG", ("353", "ID", 2, 2), ("324", "AN", 1, 22), ("373", "DT", 8, 8));
        Message(persister, "850", st, beg, se);
        Message(persister, "997", st,
            Segment(persister, "AK1", ("479", "ID", 2, 2), ("28", "N0", 1, 9)),
            Segment(persister, "AK2", ("143", "ID", 3, 3), ("329", "AN", 4, 9)),
            Segment(persister, "AK3", ("721", "ID", 2, 3), ("719", "N0", 1, 6), ("447", "AN", 1, 4), ("720", "ID", 1, 3)),
            Segment(persister, "AK4", ("722", "N0", 1, 2), ("725", "N0", 1, 4), ("723", "ID", 1, 3), ("724", "AN", 1, 99)),
            Segment(persister, "AK5", ("717", "ID", 1, 1), ("718", "ID", 1, 3)),
            Segment(persister, "AK9", ("715", "ID", 1, 1), ("97", "N0", 1, 6), ("123", "N0", 1, 6), ("2", "N0", 1, 6)),
            se);

        var input = Path.Combine(_dir, "po.x12");
        File.WriteAllText(input,
            "ISA*00*          *00*          *ZZ*SENDER         *ZZ*RECEIVER       *261213*1200*U*00401*000000001*0*P*:~" +
            "GS*PO*SENDER*RECEIVER*20261213*1200*7*X*004010~" + purchaseOrder + "GE*1*7~IEA*1*000000001~");

        var settings = new X12Settings { Version = "004010" };
        settings.InterchangeHeader.ISA9_DateFormat = "yyMMdd";
        settings.FunctionalGroup.GS1_FunctionalCode = "FA";
        var partner = new EdiPartner { EdiDialectType = EdiDialects.X12, DialectSetting = settings };
        var options = new EdiReaderWriterOptions("X12");
        partner.SetOptions(options);

        var output = Path.Combine(_dir, "po.997");
        var errors = new List<string>();
        var ackOptions = new EdiAckBuilderOptions
        {
            TransactionSet = "997", RwOptions = options, InterchangeControlNumber = "2", TransactionStatus = AckTransactionStatus.All
        };
        using (var ackBuilder = new X12AckBuilder997(ackOptions, output))
        {
            ackBuilder.UnhandledException += (_, info) => errors.Add(info.ErrorInfo?.ToString());
            ackBuilder.Build(input);
        }

        Assert.AreEqual(0, errors.Count, string.Join(Environment.NewLine, errors));
        return File.ReadAllText(output);
    }

    [TestMethod]
    public void X12PurchaseOrderParsesAndItsFunctionalAcknowledgementIsBuilt()
    {
        var ack = BuildAck("ST*850*0001~BEG*00*PO1*20261213~SE*3*0001~");

        StringAssert.StartsWith(ack, "ISA*");
        StringAssert.Contains(ack, "GS*FA*");
        StringAssert.Contains(ack, "ST*997*");
        StringAssert.Contains(ack, "AK1*PO*7~");
        StringAssert.Contains(ack, "AK2*850*0001~");
        StringAssert.Contains(ack, "AK5*A~");
        StringAssert.Contains(ack, "AK9*A*1*1*1~");
        StringAssert.Contains(ack, "SE*6*");
        StringAssert.Contains(ack, "GE*1*");
    }

    [TestMethod]
    public void TransactionSetWhoseTrailerCountIsWrongIsRejected()
    {
        // SE01 says 4 segments where the set holds 3: X12Validator reports the set as not in compliance (AK502 code 4).
        var ack = BuildAck("ST*850*0001~BEG*00*PO1*20261213~SE*4*0001~");

        StringAssert.Contains(ack, "AK2*850*0001~");
        StringAssert.Contains(ack, "AK5*R*4~");
        StringAssert.Contains(ack, "AK9*R*1*1*0~");
    }

    [TestMethod]
    public void ATechnicalAcknowledgementBeforeATransactionSetIsReadAsItsOwnMessage()
    {
        var input = Path.Combine(_dir, "ta1.x12");
        File.WriteAllText(input,
            "ISA*00*          *00*          *ZZ*SENDER         *ZZ*RECEIVER       *261213*1200*U*00401*000000001*0*P*:~" +
            "TA1*000000001*261213*1200*A*000~GS*PO*SENDER*RECEIVER*20261213*1200*7*X*004010~" +
            "ST*850*0001~BEG*00*PO1*20261213~SE*3*0001~GE*1*7~IEA*1*000000001~");
        var partner = new EdiPartner { EdiDialectType = EdiDialects.X12, DialectSetting = new X12Settings { Version = "004010" } };
        var options = new EdiDocumentOptions { Partner = partner, UsePartnerProfile = true }.CreateRWOptions();

        var reader = new EdiSegmentReader(input, options, false);
        reader.Initialize();
        try
        {
            var acknowledgement = reader.ReadMessageSegments(out var acknowledgementId);
            var purchaseOrder = reader.ReadMessageSegments(out var purchaseOrderId);

            Assert.AreEqual("TA1", acknowledgementId);
            CollectionAssert.AreEqual(new[] { "TA1" }, acknowledgement.Select(line => line.FirstField).ToArray());
            Assert.AreEqual("850", purchaseOrderId);
            CollectionAssert.AreEqual(new[] { "ST", "BEG", "SE" }, purchaseOrder.Select(line => line.FirstField).ToArray());
        }
        finally
        {
            reader.Close();
        }
    }
}
