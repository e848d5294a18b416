/*
 * Declares what one EDI dialect supplies for reading and writing: the tag strings that open and
 * close transactions, function groups and interchanges, callbacks that receive header and trailer
 * data objects with their control numbers and counts, and lookup of each level's control number
 * from a list of header values. It also covers separator detection and per-element conversion
 * between text and values. Date and time formats, fixed-length segments and trailing empty
 * elements are settled per dialect as well.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Selmerel.Core;

namespace Selmerel.Edi
{
    public interface IEdiDialectProvider
    {
        bool HasFunctionGroup { get; }
        /// <summary>
        /// Also takes the interchange header, so group handling can draw on the interchange that
        /// encloses it.
        /// </summary>
        void ProcessFunctionGroupHeader(string functionalGroup, CDataObject groupHeader, 
            CDataObject interchangeHeader,
            string controlNumber);

        /// <summary>
        /// The count comes from the caller: the number of messages in the group.
        /// </summary>
        void ProcessFunctionGroupTrailer(CDataObject groupHeader, CDataObject groupTrailer, int messageCount);
        
        void ProcessInterchangeHeader(EdiReaderWriterOptions options, CDataObject interchangeHeader, string controlNumber);

        void ProcessInterchangeTrailer(EdiReaderWriterOptions options, CDataObject interchangeHeader, CDataObject interchangeTrailer, int functionGroupCount);

        void ProcessTransactionSet(CDataObject message, string transactionId, string transactionSetControlNumber,
            EdiReaderWriterOptions options);
        
        void ProcessTransactionSetHeader(CDataObject st, string transactionId, string transactionControlNumber);

        void ProcessTransactionSetTrailer(CDataObject se, CDataObject st, int segmentCount);

        void PreprocessMessageMeta(EdiMessage message);
        void PreprocessFileLayoutMeta(EdiFileMeta file);
        string StartTransaction { get; }
        string EndTransaction { get; }
        string StartInterchange { get; }
        string EndInterchange { get; }
        string StartFunctionGroup { get; }
        string EndFunctionGroup { get; }


        string GetDateFormat(int length);

        string GetTimeFormat(int length);

        /// <summary>
        /// Each control-number lookup reads an untyped list of header values, with the segment
        /// reference marking where that level starts.
        /// </summary>
        string GetInterchangeControlNumber(IList interchangeHeader, EdiSegmentRef interchangeStart);
        string GetFunctionalGroupControlNumber(IList functionalGroupHeader, EdiSegmentRef functionalGroupStart);
        string GetTransactionSetControlNumber(IList transactionHeader, EdiSegmentRef transactionStart);

        char[] ValidSeparators { get; }
        EdiTypeList DataTypes { get; }
        /// <summary>
        /// Try pattern: returns whether value converted for this element, with the converted object
        /// in result.
        /// </summary>
        bool TryConvert(EdiElement element, string value, out object result);
        string GetOutput(EdiElement element, object value, bool isFixedLength);

        bool IsSegmentFixedLength(string segmentName);
        bool SkipLastNullElements { get; }
        
        /// <summary>
        /// One overload reads separators from a file in the given encoding, and the other parses
        /// them from a single line; context defaults to null.
        /// </summary>
        string GetSeparators(string filePath, Encoding encoding, IFileContext context = null);
        EdiSeparators GetSeparators(string line);

        EdiReaderWriterOptions Options { get; }
        string[] EnvelopeSegments { get; }

        EdiFileMeta GetFileLayout(EdiPersister persister, string name = "EdiFile", string version = null);

        AcknowledgementTransactionSet[] GetAcknowledgementTransactionSets(string version);

        void ApplyFormatting(EdiSegmentRef segmentRef, CDataObject segment);
    }
}
