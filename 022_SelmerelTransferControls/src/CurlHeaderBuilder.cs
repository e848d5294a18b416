/*
 * Appends one -H option, followed by a space, per header. It first writes each RecordField in the
 * raw info's parameters located in the header, then each Name/Value row of the raw info's Info
 * table. Nothing is merged, so a name present in both sources is written twice.
 */
using System;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    internal class CurlHeaderBuilder : CurlBuilderBase
    {
        public CurlHeaderBuilder(StringBuilder curlInfo)
        {
            OnInitialize(curlInfo);
        }

        protected override void OnInitialize(StringBuilder curlInfo)
        {
            WriteHeaderParams(curlInfo);
            WriteAdditionalInfo(curlInfo);
        }

        private void WriteHeaderParams(StringBuilder curlInfo)
        {
            var headers = RawInfo.Parameters;

            // A null Parameters skips this step. Values come from GetValue, e.g. a field Accept
            // with value json gives -H 'Accept: json' when Quote is a single quote.
            headers?.Fields.OfType<RecordField>()
                   .Where(x => x.ParameterType == RestParameterLocationType.Header)
                   .ForEach(record =>
                    {
                        curlInfo.Append($"-H {Quote}{record.Name}: {GetValue(record)}{Quote}");
                        AppendEndToken(curlInfo);
                    });
        }

        private void WriteAdditionalInfo(StringBuilder curlInfo)
        {
            // Nothing is written if Info is null; rows with blank values are skipped.
            if (RawInfo?.Info?.Rows == null)
            {
                return;
            }

            foreach (System.Data.DataRow item in RawInfo.Info.Rows)
            {
                var name = GetHeaderName(item);
                var value = GetHeaderValue(item);

                if (!String.IsNullOrWhiteSpace(value))
                {
                    WriteHeaders(curlInfo, name, value);
                }
            }
        }

        private string GetHeaderValue(System.Data.DataRow item)
        {
            // A DBNull cell turns into an empty string here, so such rows are dropped by the blank
            // check.
            return item["Value"].ToString();
        }

        private string GetHeaderName(System.Data.DataRow item)
        {
            return item["Name"].ToString();
        }

        private void WriteHeaders(StringBuilder curlInfo, string name, string value)
        {
            curlInfo.Append($"-H {Quote}{name}: {value}{Quote}");
            AppendEndToken(curlInfo);
        }
    }
}
