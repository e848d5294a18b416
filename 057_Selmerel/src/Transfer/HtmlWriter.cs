/*
 * Writes HTML text to a file and appends every written fragment to the caller's HtmlText builder
 * as well. Open must be called before Write, and Close after the last Write.
 */
using Selmerel.Core;
using System;
using System.IO;
using System.Text;

namespace Selmerel.Transfer
{
    public class HTMLWriter
    {
        private readonly string FilePath;
        private Stream FileStream;
        private StreamWriter StreamWriter;

        public HTMLWriter(string filepath, StringBuilder htmlText)
        {
            FilePath = filepath;
            HtmlText = htmlText;
        }
        public event EventHandler<UnhandledErrorEventArgs> UnhandledException;

        public StringBuilder HtmlText { get; set; }

        public  void Write(string htmlText)
        {
            try
            {
                StreamWriter.Write(htmlText);
                HtmlText.Append(htmlText);
            }
            catch (Exception e)
            {
                // Failures from either the stream or the builder are rethrown as CPException,
                // keeping only the message.
                throw new CPException(e.Message);
            }
        }

        public void Open()
        {
            FileStream = CPFileStream.CreateWrite(FilePath);
            StreamWriter = new StreamWriter(FileStream);
        }

        public void Close()
        {
            // The StreamWriter is closed before the underlying stream it wraps.
            StreamWriter.Close();
            FileStream.Close();
        }
	}	
}
