using System;
using System.Collections.Generic;
using System.Text;

namespace WebTestPlugins.AS2Helpers
{
    /// <summary>
    /// Builds and reads the MIME text of an AS2 message: a multipart/signed entity whose first part
    /// holds the file and whose second part holds the detached signature. Lines end with CRLF.
    /// </summary>
    public static class AS2MIMEUtilities
    {
        private const string NewLine = "\r\n";
        private const string HeaderEnd = "\r\n\r\n";

        /// <summary>
        /// The file as a MIME part: base64 body, with the file name in Content-Disposition.
        /// </summary>
        public static string CreateContentPart(byte[] fileData, string fileName, string contentType = "application/EDI-X12")
        {
            return "Content-Type: " + contentType + NewLine
                   + "Content-Transfer-Encoding: base64" + NewLine
                   + "Content-Disposition: attachment; filename=\"" + fileName + "\"" + NewLine
                   + NewLine
                   + Convert.ToBase64String(fileData, Base64FormattingOptions.InsertLineBreaks);
        }

        /// <summary>
        /// The multipart/signed entity, its own Content-Type header first, made of the content part
        /// exactly as signed and the signature part.
        /// </summary>
        public static string CreateSignedMessage(string contentPart, byte[] signature, string boundary)
        {
            return "Content-Type: multipart/signed; protocol=\"application/pkcs7-signature\"; micalg=sha-256; boundary=\"" + boundary + "\"" + NewLine
                   + NewLine
                   + "--" + boundary + NewLine
                   + contentPart + NewLine
                   + "--" + boundary + NewLine
                   + "Content-Type: application/pkcs7-signature; name=smime.p7s" + NewLine
                   + "Content-Transfer-Encoding: base64" + NewLine
                   + "Content-Disposition: attachment; filename=smime.p7s" + NewLine
                   + NewLine
                   + Convert.ToBase64String(signature, Base64FormattingOptions.InsertLineBreaks) + NewLine
                   + "--" + boundary + "--" + NewLine;
        }

        /// <summary>
        /// The value of the entity's own Content-Type header, with folded lines joined.
        /// </summary>
        public static string ExtractContentType(string message)
        {
            return GetHeader(GetHeaders(message), "Content-Type")
                   ?? throw new FormatException("The AS2 message has no Content-Type header.");
        }

        /// <summary>
        /// The boundary parameter of a multipart content type, without quotes.
        /// </summary>
        public static string GetBoundaryFromContentType(string contentType)
        {
            return GetParameter(contentType, "boundary")
                   ?? throw new FormatException("The AS2 content type has no boundary.");
        }

        /// <summary>
        /// The first part of the multipart entity, headers included, exactly as it was signed.
        /// </summary>
        public static string GetContentForSignature(string message, string boundary)
        {
            return GetParts(message, boundary)[0];
        }

        /// <summary>
        /// The detached signature from the second part; fileName is the name the first part gives
        /// for the file.
        /// </summary>
        public static byte[] GetSignature(string message, string boundary, out string fileName)
        {
            var parts = GetParts(message, boundary);
            if (parts.Count < 2)
            {
                throw new FormatException("The AS2 message is not signed.");
            }

            fileName = GetParameter(GetHeader(GetHeaders(parts[0]), "Content-Disposition"), "filename");
            return Convert.FromBase64String(GetBody(parts[1]));
        }

        /// <summary>
        /// The body of a MIME part, decoded when it is sent as base64.
        /// </summary>
        public static string ExtractPayload(string part)
        {
            var body = GetBody(part);
            var encoding = GetHeader(GetHeaders(part), "Content-Transfer-Encoding");

            return string.Equals(encoding, "base64", StringComparison.OrdinalIgnoreCase)
                ? Encoding.UTF8.GetString(Convert.FromBase64String(body))
                : body;
        }

        private static List<string> GetParts(string message, string boundary)
        {
            var delimiter = "--" + boundary;
            var parts = new List<string>();
            var start = message.IndexOf(delimiter, StringComparison.Ordinal);

            while (start >= 0)
            {
                start += delimiter.Length;
                // The closing delimiter ends with "--".
                if (string.CompareOrdinal(message, start, "--", 0, 2) == 0)
                {
                    break;
                }

                start = message.IndexOf(NewLine, start, StringComparison.Ordinal) + NewLine.Length;
                var end = message.IndexOf(NewLine + delimiter, start, StringComparison.Ordinal);
                if (end < 0)
                {
                    throw new FormatException("The AS2 message has an unterminated part.");
                }

                parts.Add(message.Substring(start, end - start));
                start = end + NewLine.Length;
            }

            if (parts.Count == 0)
            {
                throw new FormatException("The AS2 message has no parts.");
            }

            return parts;
        }

        private static string GetHeaders(string entity)
        {
            var end = entity.IndexOf(HeaderEnd, StringComparison.Ordinal);
            return end < 0 ? entity : entity.Substring(0, end);
        }

        private static string GetBody(string entity)
        {
            var end = entity.IndexOf(HeaderEnd, StringComparison.Ordinal);
            return end < 0 ? string.Empty : entity.Substring(end + HeaderEnd.Length);
        }

        private static string GetHeader(string headers, string name)
        {
            // Folded header lines start with white space and continue the line before.
            var unfolded = headers.Replace(NewLine + " ", " ").Replace(NewLine + "\t", " ");
            foreach (var line in unfolded.Split(NewLine))
            {
                var colon = line.IndexOf(':');
                if (colon > 0 && string.Equals(line.Substring(0, colon).Trim(), name, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(colon + 1).Trim();
                }
            }

            return null;
        }

        private static string GetParameter(string headerValue, string name)
        {
            if (headerValue == null)
            {
                return null;
            }

            foreach (var item in headerValue.Split(';'))
            {
                var equals = item.IndexOf('=');
                if (equals > 0 && string.Equals(item.Substring(0, equals).Trim(), name, StringComparison.OrdinalIgnoreCase))
                {
                    return item.Substring(equals + 1).Trim().Trim('"');
                }
            }

            return null;
        }
    }
}
