/*
 * Reads a multipart form request into a body record built from the input layout. It creates the
 * root node at reference 0, checks that form keys plus uploaded files match the number of File and
 * Text fields, then walks the fields in order, pairing each File field with the next uploaded file
 * and each Text field with the next form key. Files are written under the field's
 * DestinationFolder and their paths, like text values, are stored on the root node under the field
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mime;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Transfer.Rest;
using Microsoft.AspNetCore.Http;

namespace Selmerel.DataTransfer.REST;

public class RestMultipartRequestBuilder : RestRequestBuilder
{
    public RestMultipartRequestBuilder(IRestInput restInput) : base(restInput)
    {
    }

    protected override void SetBody(IEndpointRequest context, RecordObject requestObject)
    {
        // Without a request body nothing is read and SetRecordObject is not called.
        if(!RestInput.HasRequestBody)
        {
            return;
        }

        var body = BuildBody(context, null);

        SetFilesOrTextBody(context, body);

        SetRecordObject(body, ref requestObject);
    }

    private void SetFilesOrTextBody(IEndpointRequest context, IDataObject body)
    {
        // Only an EndpointRequest carries the HTTP context holding the form; other contexts leave
        // the body unfilled.
        if(context is not EndpointRequest request)
        {
            return;
        }

        // A missing context, request or form gives null, which makes both verification and
        // processing return early.
        var formData = request.SerializableHttpContext?.Request?.Form;

        ParseMultipartFromData(formData, body);
    }

    private void ParseMultipartFromData(HttpContext.RequestFormContext formDataCollection, IDataObject body)
    {
        var records = GetRestInputRecords();

        VerifyRecordsWithContent(formDataCollection, records);

        ProcessMultipartFormData(formDataCollection, records, body);
    }

    private void VerifyRecordsWithContent(HttpContext.RequestFormContext formDataCollection, IEnumerable<RecordField> records)
    {
        if(formDataCollection == null) return;

        // Example: two File fields and one Text field need three form items, such as one key and
        // two files; any other total is a bad request. With null records the count is null and the
        // comparison always throws.
        var requestItemCount = GetRequestItemDataCount(records);

        var formDataItemCount = formDataCollection.Keys.Count + formDataCollection.Files.Count;

        if(requestItemCount != formDataItemCount)
        {
            throw new SelmerelApiBadRequestException(Localization.Localizable.Messages.BadRequestPleaseRectifyTheUploads.Text);
        }
    }

    private int? GetRequestItemDataCount(IEnumerable<RecordField> records)
    {
        if(records == null) return null;

        return records.Count(record => record.MultipartFieldType is MultipartFieldType.File or MultipartFieldType.Text);
    }

    private void ProcessMultipartFormData(HttpContext.RequestFormContext formData, IEnumerable<RecordField> recordFields, IDataObject body)
    {
        if(formData == null) return;

        var files = formData.Files.GetEnumerator();
        var texts = formData.Keys.GetEnumerator();
        var records = recordFields?.GetEnumerator();

        AddRootNodeToResponse();

        // The loop runs while the files enumerator, or failing that the text keys enumerator,
        // advances and another field remains; a null field enumerator ends it at once.
        while(CanMoveNext(files, texts, records))
        {
            ProcessFileOrText(formData, files, texts, records.Current, ref body);
        }

        return;

        void AddRootNodeToResponse()
        {
            var rootMeta = body.Meta.GetReferencedAt(0);

            // Text and file values are written onto the root node, so it is created first when
            // absent.
            if(body.IsReferencedNull(0))
            {
                ((CDataObject)body).SetReferenced(new CDataObject(rootMeta), 0);
            }
        }
    }

    private void ProcessFileOrText
        (HttpContext.RequestFormContext formData, IEnumerator<IFormFile> files, IEnumerator<string> texts,
         RecordField currentRecord, ref IDataObject body)
    {
        if(currentRecord.MultipartFieldType == MultipartFieldType.File)
        {
            if(files.MoveNext())
            {
                ProcessFile(files.Current, currentRecord, ref body);
            }
        }
        else if(texts.MoveNext())
        {
            ProcessText(formData, texts.Current, currentRecord, ref body);
        }
    }

    private void ProcessText(HttpContext.RequestFormContext formData, string currentText, RecordField currentRecord, ref IDataObject body)
    {
        var hasValue = formData.TryGetValue(currentText, out var contentValue);
        // If the key has a form value that value is stored, otherwise the key text itself.
        var text = hasValue ? (string)contentValue : currentText;

        ((CDataObject)body.GetReferenced(0)).SetValue(currentRecord.Name, text);
    }

    private void ProcessFile(IFormFile currentFile, RecordField currentRecord, ref IDataObject body)
    {
        if(currentFile == null)
        {
            throw new SelmerelApiBadRequestException(Localization.Localizable.Messages.BadRequestPleaseRectifyTheParameters.Text);
        }

        var filepath = GetFullpath(currentFile, currentRecord);
        System.IO.Stream stream = null;

        try
        {
            filepath = GetUniqueFilepath(filepath);

            stream = FilePath.Create(filepath);
            currentFile.CopyTo(stream);
            ((CDataObject)body.GetReferenced(0)).SetValue(currentRecord.Name, filepath);
        }
        catch(Exception ex)
        {
            // A partly written file is closed and deleted before the failure is rethrown, wrapped
            // with the target path.
            if(System.IO.File.Exists(filepath))
            {
                stream?.Close();
                filepath.DeleteFile();
            }

            var errorMessage = string.Format(Localization.Localizable.Messages.UploadRequestFailedP0.Text, filepath);
            throw new Exception(errorMessage, ex);
        }
        finally
        {
            stream?.Close();
        }
    }

    private bool CanMoveNext(IEnumerator<IFormFile> files, IEnumerator<string> texts, IEnumerator<RecordField> records)
    {
        if(files.MoveNext() || texts.MoveNext())
        {
            return records?.MoveNext() ?? false;
        }

        return false;
    }

    private string GetUniqueFilepath(string filepath)
    {
        var input = RestInput as DataflowItemDataRestRequest;
        // RestInput must be a DataflowItemDataRestRequest here; with unique uploads off, or no
        // file at the path, the path is kept.
        if(!input.CreateUniqueFileForUpload) return filepath;

        if(System.IO.File.Exists(filepath))
        {
            filepath = MultipartUniqueFilepathGenerator.GetUniqueFilepath(filepath);
        }

        return filepath;
    }

    private static string GetFullpath(IFormFile file, RecordField record)
    {
        var filepath = GetFilepath(record, GetFileName(file));
        return filepath;
    }

    private static string GetFileName(IFormFile file)
    {
        var contentDisposition = new ContentDisposition(file.ContentDisposition);
        return contentDisposition.FileName;
    }

    protected override IDataObject BuildBody(IEndpointRequest context, IDataReaderRest reader)
    {
        return new CDataObject(RestInput.InputLayout);
    }

    private static string GetFilepath(RecordField record, string filename)
    {
        var recordName = GetRecordName(record, filename);
        var destinationFolder = record.DestinationFolder;

        return System.IO.Path.Join(destinationFolder, recordName);
    }

    private static string GetRecordName(RecordField record, string filename)
    {
        var validName = filename.IsNullOrEmpty() ? null : GetValidFileName(filename);
        // Example: a name "\"../up.txt\"" loses its quotes, then Path.GetFileName keeps "up.txt";
        // an empty name, or one reducing to . or .., falls back to the field name.
        return validName.IsNullOrEmpty() || validName is "." or ".." ? record.Name : validName;
    }

    private static string GetValidFileName(string filename)
    {
        return System.IO.Path.GetFileName(filename.RemoveStringAllOccurrence("\\").RemoveStringAllOccurrence("\""));
    }
}
