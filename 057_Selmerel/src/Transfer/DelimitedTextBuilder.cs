/*
 * Writes records as delimited text to a TextWriter, either the one passed in or a StringWriter
 * over an internal StringBuilder. OnInitialize must run before Process, because it creates that
 * default writer and writes a header row when the layout's writer options ask for one. Process
 * renders each record with this layout's fields.
 */
using System.IO;
using System.Text;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class DelimitedTextBuilder : ProcessorBase
    {
        #region Fields (2)

        private readonly DelimitedLayout Layout;

        #endregion Fields
        
        
        private StringBuilder Builder;
        private TextWriter Writer;

        #region Constructors (1)

        public DelimitedTextBuilder(DelimitedLayout layout, TextWriter writer = null)
        {
            Layout = layout;
            Writer = writer;

        }
        #endregion Constructors

        #region Protected Methods (1)

        protected override void OnInitialize()
        {
            if (Writer == null)
                Writer = new StringWriter(Builder = new StringBuilder());

            base.OnInitialize();
            if (Layout.WriterOptions.FirstRowContainsHeaders) 
                Writer.Write(DelimitedWriter.BuildHeader(Layout, Layout.WriterOptions));
        }

        #endregion Protected Methods

        #region Public Methods (2)

        /// <summary>
        /// Gives characters when the internal builder is in use, bytes of the underlying stream
        /// when the supplied writer is a StreamWriter, and 0 for any other supplied writer.
        /// </summary>
        public long Length =>
            Builder?.Length ?? (Writer as StreamWriter)?.BaseStream.Length ?? 0;

        public string GetString() => Writer.ToString();

        public void Process(RecordObject obj)
        {
            // The record's own Meta is saved so it can be put back after rendering, since
            // AddRecordText reads the layout from Meta.
            var metaObject = obj.Meta;
            obj.Meta = Layout;
            var sb = new StringBuilder();
            DelimitedWriter.AddRecordText(obj, sb, Layout.WriterOptions, null);
            Writer.Write(sb.ToString());
            obj.Meta = metaObject;
        }

        #endregion Public Methods


    }
}
