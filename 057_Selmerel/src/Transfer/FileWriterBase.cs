/*
 * Base for writers that stream text to one file at a time. Without a file-path field in the
 * layout, the constructor resolves the path through the context's parameters. With such a field,
 * the field is marked not writable, and Process reopens the output whenever a record's value for
 * it differs from the current path. Open checks the path, creates the stream and a StreamWriter
 * with the chosen encoding, and writes the WriteAfterOpen text unless it is appending to a
 * non-empty file. CloseFile writes WriteBeforeClose, closes the writer and the stream, and traces
 * the destination. Commit and Rollback both simply close.
 */
using System;
using System.IO;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    internal abstract class FileWriterBase : BaseWriter, IFileWriter
    {
        private readonly bool _OwnsStream;
        private bool _fileCreatedByThisWriter;
        /// <summary>
        /// A value of -1 means the layout has no file-path field.
        /// </summary>
        protected readonly int _filePathFieldIndex = -1;

        #region Constructors 

        protected FileWriterBase(FileLayoutBase layout, string filePath, FileWriterOptionsBase options,
            IFlowRuntimeContext context) : base(
           layout, options)
        {
            Context = context;
            
            CheckPathForNull(filePath);
            _OwnsStream = true;
            
            // When a path field exists, FilePath stays unset here, so Open does nothing until the
            // first record supplies a path.
            var pathField = layout.GetFilePathField();

            if (pathField == null)
            {
                _filePathFieldIndex = -1;
                FilePath = context?.ResolveParameters(filePath) ?? filePath;
            }
            else
            {
                _filePathFieldIndex = pathField.Index;
                pathField.IsWritable = false;
            }
        }

        protected FileWriterBase(FileWriterOptionsBase options, string filePath)
            : base(options)
        {
            FilePath = filePath;
            _OwnsStream = true;
        }
        #endregion

        #region Properties (4)

        public FileWriterOptionsBase Options { get => _Options as FileWriterOptionsBase; 
            set => _Options = value; }
        protected StreamWriter StreamWriter { get; set; }
        protected Stream Stream { get; set; }
        public string FilePath { get; set; }
        #endregion

        #region Public Methods (10)

        public override void Process(IDataflowTask task)
        {
            // The file is switched under _Locker before base processing, so each record is written
            // to the file its own path names.
            lock (_Locker)
            {
                if (_filePathFieldIndex >= 0)
                    CloseFileAndOpenNew(task.Mapped);
            }

            base.Process(task);
        }

        private void CloseFileAndOpenNew(RecordObject record)
        {
            // A blank path value throws, and a value equal to the current FilePath keeps the open
            // file.
            var newFilePath = (string)record.GetValue(_filePathFieldIndex);
            if (string.IsNullOrWhiteSpace(newFilePath))
            {
                throw new TransferException($@"{Name} : A file path field defined in the layout was either mapped with null value or not mapped.", null);
            }
            if (string.IsNullOrWhiteSpace(newFilePath) || FilePath == newFilePath)
                return;

            CloseFileAndOpenNew(newFilePath);
        }

        protected void CloseFileAndOpenNew(string newFilePath)
        {
            // The current file is closed before FilePath changes, so WriteBeforeClose text and the
            // trace go to the old file.
            CloseFile();

            FilePath = newFilePath;
            Open();
        }

        protected virtual Stream CreateStream(string filePath)
        {
            var directoryName = Selmerel.Core.FilePath.GetDirectoryName(filePath, true);
            // On Linux, a path with no directory part is rejected. On cloud hosts the error is the
            // open-file message; elsewhere it is the missing path-mapping message.
            if (!string.IsNullOrWhiteSpace(filePath) && string.IsNullOrEmpty(directoryName) && JaldaLinContext.IsLinux)
            {
                if (JaldaLinContext.IsCurrentlyRunningOnCloud)
                    throw new Exception(string.Format(Localization.Localizable.Messages.ErrorOpeningFileP0_P1.Text, filePath, string.Empty));

                throw new Exception(Localization.Localizable.Messages.ClusterNotHavePathMappings.Text);
            }

            // Only local directories are created; cloud paths are skipped.
            if (!string.IsNullOrWhiteSpace(directoryName) && !CloudPath.IsCloudPath(directoryName))
            {
                Selmerel.Core.FilePath.CreateDirectory(directoryName);
            }

            var fmode = Options.Append ? FileMode.Append : FileMode.Create;
            // In create mode the file always counts as made by this writer. In append mode it
            // counts only when it did not exist before.
            _fileCreatedByThisWriter = !Options.Append ||
                                       !Selmerel.Core.FilePath.FileExists(filePath, null);

            var options = new CPStreamOptions(filePath)
            {
                Mode = fmode,
                Access = Options.Append ? FileAccess.Write : FileAccess.ReadWrite,
                Share = FileShare.Read, 
                FileContext = Context?.DocumentContext
            };

            var stream = base.CreateStream(options);

            TraceWriter.WriteActionTrace(TraceEvent.CreateOutputStreamSucceeded, Name, filePath);
            // When the context has events, the raw stream is returned. Otherwise the stream is
            // wrapped in a BufferedStream with a 65535-byte buffer.
            return Context is { HasEvents: true } ? stream : new BufferedStream(stream, 65535);
        }

        public override void Open()
        {
            // A blank path returns quietly, as for a path-field writer that has not seen a record
            // yet.
            if (string.IsNullOrWhiteSpace(FilePath))
                return;

            VerifyFilePath();            
            try
            {
                if (_OwnsStream)
                {
                    Stream = CreateStream(FilePath);
                }

                CreateStreamWriter(Stream);

                _IsOpen = true;

                // Appending to a file that already has content skips WriteAfterOpen, so that text
                // is not written a second time.
                if (Options.Append && Stream.Length > 0) return;
                
                if (!string.IsNullOrEmpty(Options.WriteAfterOpen))
                    StreamWriter.Write(Options.WriteAfterOpen);
                else
                    _IsOpen = true;
            }
            catch (WriterRecordException ex)
            {
                throw new TransferException(string.Format(Localizable.Messages.ErrorWritingTheHeaderRecord_P0.Text, ex.Message), ex, Name);
            }
            catch (TransferRecordException ex)
            {
                throw new TransferException(ex.Message, ex, Name);
            }
            catch (Exception ex)
            {
                throw new WriterException(Name + " : " + string.Format(Localizable.Messages.ErrorOpeningFileP0_P12.Text, FilePath, ex.Message), ex);
            }
        }
        
        protected void VerifyFilePath()
        {
            if (string.IsNullOrWhiteSpace(FilePath))
            {
                throw new WriterException(Localization.Localizable.Messages.DestinationFilePathNotProvided.Text);
            }

            // In cloud deployments only cloud paths and paths under the temp directory are
            // accepted.
            if (JaldaLinContext.IsCloudDeployment && !CloudPath.IsCloudPath(FilePath) && !FilePath.StartsWith(TempFileManager.TempDirectory))
            {
                throw new LocalFileAccessException(Localization.Localizable.Strings.LocalFileAccessNotAllowed);
            }
        }

        public void CheckPathForNull(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new WriterException(Localization.Localizable.Messages.PathForDestinationFileNotProvided.Text);
            }
        }

        protected virtual void CreateStreamWriter(Stream stream)
        {
            // With no encoding name, the writer uses UTF-8 without a BOM. A name that GetEncoding
            // cannot resolve is reported as an invalid encoding.
            if (string.IsNullOrEmpty(Options.Encoding))
            {
                StreamWriter = new StreamWriter(stream, new System.Text.UTF8Encoding(false), 524288);
            }
            else
            {
                try
                {
                    StreamWriter = new StreamWriter(stream, GetEncoding(), 1048576);
                }
                catch (Exception)
                {
                    throw new WriterException(string.Format(Localizable.Messages.InvalidEncodingP0.Text, Options.Encoding));
                }
            }
        }

        private System.Text.Encoding GetEncoding()
        {
            if (string.IsNullOrWhiteSpace(Options.Encoding)) return null;
            
            var encoding = System.Text.Encoding.GetEncoding(Options.Encoding);
            
            // Unless OmitBOM is set, every encoding except UTF-8 (65001) is returned as is. With
            // OmitBOM set, UTF-16 and UTF-32 in both byte orders are rebuilt without a byte order
            // mark. UTF-8 always becomes a new UTF8Encoding that emits a BOM exactly when OmitBOM
            // is false.
            if (!Options.OmitBOM && encoding.CodePage != 65001)
            {
                return encoding;
            }
            encoding = encoding.CodePage switch
            {
                65001 => new System.Text.UTF8Encoding(!Options.OmitBOM),
                1200 => new System.Text.UnicodeEncoding(false, false),
                1201 => new System.Text.UnicodeEncoding(true, false),
                12000 => new System.Text.UTF32Encoding(false, false),
                12001 => new System.Text.UTF32Encoding(true, false),
                _ => encoding
            };
            return encoding;
        }

        protected override void OnClose()
        {
            base.OnClose();

            CloseFile();
        }

        private void CloseFile()
        {
            if (!string.IsNullOrEmpty(Options.WriteBeforeClose))
                StreamWriter?.Write(Options.WriteBeforeClose);

            if (StreamWriter != null)
            {
                // The writer is closed only while its base stream can still be written or sought.
                if (StreamWriter.BaseStream.CanWrite || StreamWriter.BaseStream.CanSeek)
                {
                    StreamWriter?.Close();
                }
            }

            // Only a stream this writer owns is closed. Its path is traced as the destination
            // unless it is a temp document.
            if (_OwnsStream && Stream != null)
            {
                Stream.Close();

                if (!FilePath.IsTmpDocument())
                {
                    Context?.AddFilePathTrace(FilePath, Localization.Localizable.Strings.Destination, false);
                }
            }

            _IsOpen = false;
        }

        private bool CanAddCloseFileTrace() => JaldaLinContext.IsQaOrDebugOrInstrumentationOn || !FilePath.IsTmpDocument();

        public override void CompleteWriting()
        {
            StreamWriter?.Flush();
        }

        /// <summary>
        /// Closes only when the writer is still open.
        /// </summary>
        protected override void OnTerminate()
        {
            if(_IsOpen)
                Close();
        }

        public override void Commit()
        {
            Close();
        }

        public override void Rollback()
        {
            Close();
        }

        protected bool FileCreatedByThisWriter => _fileCreatedByThisWriter;

        #endregion
    }
}
