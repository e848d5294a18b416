/*
 * Writes an XML body for a SOAP request. First, non-empty input values are copied into the request
 * layout's fields by name, unless the input is missing or is a source record named root. Then a
 * writer built from the input and the configured XML nodes writes the body into the given
 * StringWriter and is disposed when it finishes.
 */
using System.IO;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
    internal class RestApiSoapXmlRequestBuilder : RestApiRequestBuilder
    {
        public RestApiSoapXmlRequestBuilder(
            IServerComponentHost host,
            DataflowItemDataRestOpenApi itemData,
            RecordObject input,
            string resource)
            : base(
                host,
                itemData,
                input,
                resource)
        {
            
        }

        protected override void WriteBody(StringWriter writer)
        {
            HandleMaps();
            using (var writerx = GetWriter(writer))
            {
                writerx.StartWriter();
            }
        }

        private void HandleMaps()
        {
            if(IsSource ||  Input is null)
            {
                return;
            }

            ProcessMaps();
        }


        private void ProcessMaps()
        {
            Records.ForEach(this.SetMapping);
        }

        private void SetMapping(RecordField record)
        {
            var mappedValue = Input?.GetValueSafe(record.Name);
            if(mappedValue != null && !string.IsNullOrEmpty(mappedValue.ToString()))
            {
                record.Content = mappedValue.ToString();
            }
        }

        private IEnumerable<RecordField> Records => ItemData.RequestLayout?.GetReferencedAt(0)?.GetAllFields()?.Cast<RecordField>();

        private bool IsSource => Input is not null && Input.GetReferencedOrNull(0)?.Meta.Name == "root";
        
        /// <summary>
        /// If any layout field has a default value, the factory picks a writer that honours
        /// ExcludeNullValueAttributes; otherwise, and also when the layout yields no fields,
        /// XmlDataWriterWithInputMeta is used.
        /// </summary>
        private XmlDataWriter GetWriter(StringWriter writer)
        {
            var anyDefaultValue = Records is not null && Records.Any(r => !string.IsNullOrEmpty(r.DefaultValue));
            if (anyDefaultValue)
            {
                return XmlDataWriterFactory.GetInstance(ItemData.ExcludeNullValueAttributes, Input, ItemData.XmlNodes, writer);
            }
            return new XmlDataWriterWithInputMeta(Input, ItemData.XmlNodes, writer);
        }
    }
}
