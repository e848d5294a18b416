/*
 * Handles responses whose items are all files. With one entry, the raw response stream is the file
 * content and is copied to that entry's destination. With more than one, the work is passed to the
 * zip extractor with the same builder.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.REST;

public class MultipartFileStreamExtractor : MultipartStreamExtractorBase
{
    private MultipartApiClientResponseBuilder _MutipartContext;

    public MultipartFileStreamExtractor(MultipartApiClientResponseBuilder multipartContext) : base(multipartContext)
    {
        // The builder itself is kept so it can be handed to MultipartZipStreamExtractor; the base
        // class keeps only its members.
        _MutipartContext = multipartContext;
    }

    public override void ExtractFromStream()
    {
        if (MultipartDataList.Count == 1)
        {
            using (var stream = GetSingleFileStream())
            {
                Stream.CopyTo(stream);
            }
        }
        else
        {
            // If more than one file is being returned from the server then it is zipped.
            new MultipartZipStreamExtractor(_MutipartContext).ExtractFromStream();
        }
    }

    private Stream GetSingleFileStream()
    {
        // Count is 1 when this runs, so FirstOrDefault returns that single entry.
        var path = MultipartDataList.FirstOrDefault().DestinationFilePath;
        return CPFileStream.CreateWrite(path);
    }
}
