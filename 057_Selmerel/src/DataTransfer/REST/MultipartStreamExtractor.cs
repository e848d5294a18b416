/*
 * Chooses how to read the response stream from the data list's StreamType. Text responses are
 * parsed into field values, File responses are written to disk or unzipped when there are several,
 * and Mixed responses are always unzipped.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.DataTransfer.REST;

public class MultipartStreamExtractor
{
    public static void Extract(MultipartApiClientResponseBuilder multipartContext)
    {
        switch (multipartContext.MultipartDataList.StreamType)
        {
            case StreamType.Text:
                new MultipartTextStreamExtractor(multipartContext).ExtractFromStream();
                break;
            case StreamType.File:
                new MultipartFileStreamExtractor(multipartContext).ExtractFromStream();
                break;
            case StreamType.Mixed:
                new MultipartZipStreamExtractor(multipartContext).ExtractFromStream();
                break;
            default:
                // Reached only for a StreamType value other than the three handled above.
                throw new InvalidOperationException(Messages.InvalidCredentials.Text);
        }
    }
}
