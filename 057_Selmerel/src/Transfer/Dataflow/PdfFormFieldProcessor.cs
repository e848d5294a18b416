using System;
using System.Collections.Generic;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.AcroForms;
using PdfSharpCore.Pdf.IO;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Reads and fills the AcroForm fields of a PDF file: a check box is a Boolean field, every
    /// other form field a String field named after the form field.
    /// </summary>
    internal class PdfFormFieldProcessor
    {
        private readonly IPdfFormItemData ItemData;
        private readonly string FilePath;

        public PdfFormFieldProcessor(IPdfFormItemData itemData, string filePath = null)
        {
            ItemData = itemData;
            FilePath = filePath ?? itemData.FilePath;
        }

        /// <summary>
        /// One layout field for each form field of the file.
        /// </summary>
        public IEnumerable<BaseField> BuildFields(IFlowContext context)
        {
            var fields = new List<BaseField>();
            using var document = Open(FilePath, PdfDocumentOpenMode.ReadOnly);
            var formFields = document.AcroForm?.Fields;
            if (formFields == null)
                return fields;

            foreach (var name in formFields.DescendantNames)
            {
                var dataType = formFields[name] is PdfCheckBoxField ? DataType.Boolean : DataType.String;
                fields.Add(new RecordField(name, dataType));
            }

            return fields;
        }

        /// <summary>
        /// Sets each element of the record from the form field of the same name; elements without
        /// such a field stay empty.
        /// </summary>
        public void FillRecord(Record record, IFlowContext context)
        {
            using var document = Open(FilePath, PdfDocumentOpenMode.ReadOnly);
            var formFields = document.AcroForm?.Fields;
            if (formFields == null)
                return;

            for (var i = 0; i < record.Meta.Elements.Count; i++)
            {
                var field = formFields[record.Meta.Elements[i].Name];
                if (field != null)
                    record[i] = ReadValue(field);
            }
        }

        /// <summary>
        /// Writes a copy of the template to outputPath with the form fields set from the record's
        /// elements of the same name.
        /// </summary>
        public void FillForm(string templatePath, string outputPath, RecordObject record)
        {
            using var document = Open(templatePath, PdfDocumentOpenMode.Modify);
            var form = document.AcroForm;
            if (form != null)
            {
                for (var i = 0; i < record.Meta.Elements.Count; i++)
                {
                    var field = form.Fields[record.Meta.Elements[i].Name];
                    if (field != null && !field.ReadOnly)
                        WriteValue(field, record[i]);
                }

                // Viewers redraw the filled fields from their values.
                form.Elements.SetBoolean("/NeedAppearances", true);
            }

            document.Save(outputPath);
        }

        private PdfDocument Open(string path, PdfDocumentOpenMode mode)
        {
            var password = ItemData.OwnerPassword?.Value;
            return string.IsNullOrEmpty(password)
                ? PdfReader.Open(path, mode)
                : PdfReader.Open(path, password, mode);
        }

        private static object ReadValue(PdfAcroField field)
        {
            return field switch
            {
                PdfCheckBoxField checkBox => checkBox.Checked,
                PdfTextField text => text.Text,
                _ => field.Value switch
                {
                    PdfString s => s.Value,
                    PdfName n => n.Value.TrimStart('/'),
                    null => null,
                    var v => v.ToString()
                }
            };
        }

        private void WriteValue(PdfAcroField field, object value)
        {
            switch (field)
            {
                case PdfCheckBoxField checkBox:
                    checkBox.Checked = value != null && Convert.ToBoolean(value);
                    break;
                case PdfTextField text when !ItemData.UseUtf8Encoding:
                    text.Text = Convert.ToString(value) ?? string.Empty;
                    break;
                default:
                    field.Value = new PdfString(Convert.ToString(value) ?? string.Empty,
                        ItemData.UseUtf8Encoding ? PdfStringEncoding.Unicode : PdfStringEncoding.PDFDocEncoding);
                    break;
            }
        }
    }
}
