/*
 * Lists the entries of a remote FTP or SFTP directory. It runs either as a plain source or as a
 * set transformation that takes the remote path from each input record. The layout is pinned to
 * FtpFileProcessor.Layout: the constructor sets it, and a LayoutChanged handler puts it back
 * whenever it is replaced. In transformation mode, one lazily built meta object serves as inbound,
 * outbound and display meta. It holds a read-only output part and an input part with a RemotePath
 * element. The SFTP authentication file and passphrase are exposed as parameters that read as
 * empty for other protocols.
 */
using System;
using System.ComponentModel;
using System.IO;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("FtpList")]
    public class DataflowItemDataSourceFtpFileSystem : DataflowItemDataSource, IHasVirtualModelEntityType
    {
        /// <summary>
        /// Backing cache for TransformationMeta. It is built on first access and assigned only in
        /// BuildTransformationMeta.
        /// </summary>
        private MetaObject _TransformationMeta;

        [Parameterize(Localizable.StringID.IncludeFolders)]
        public bool IncludeEntriesForDirectories { get; set; } = true;

        public DataflowItemDataSourceFtpFileSystem()
        {
            SetLayout();
            Connection = new FtpConnectInfo();
            RemotePath = new FilePath();
            // Any later replacement of Layout is reverted by this handler, which keeps the FTP
            // listing layout in place.
            LayoutChanged += DataflowItemDataSourceFtpFileSystem_LayoutChanged;
        }

        private void DataflowItemDataSourceFtpFileSystem_LayoutChanged(object sender, EventArgs e)
        {
            SetLayout();
        }

        private void SetLayout()
        {
            // The reference check skips reassigning the same layout. If assigning raises
            // LayoutChanged again, this also keeps the handler from calling itself without end.
            if (!ReferenceEquals(Layout, FtpFileProcessor.Layout))
            {
                Layout = FtpFileProcessor.Layout;
            }
        }

        [Parameterize(Localizable.StringID.RemotePath)]
        public FilePath RemotePath { get; set; }

        [ParameterContainer(Localizable.StringID.Connection)]
        public FtpConnectInfo Connection { get; set; }

        [Parameterize(Localizable.StringID.Filter)]
        public string Filter { get; set; }

        [Parameterize(Localizable.StringID.IncludeSubdirectories)]
        public bool SearchInSubdirectories { get; set; }

        public FileAttributes Attributes { get; set; }

        public DataModelVirtualEntityType EntityType
        {
            get
            {
                return DataModelVirtualEntityType.FTP;
            }
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // Only the path text is checked here; connection problems are gathered separately
            // below.
            if (string.IsNullOrWhiteSpace(RemotePath.Path))
            {
                verifier.AddMessage(Name, Localizable.Messages.RemotePathNotProvided.Text, MessageType.Error);
            }

            // Connection.Verify writes into its own context, and its errors are then copied under
            // this item's name.
            var context = new VerificationContext();
            Connection.Verify(context, -1, null);
            verifier.AddMessages(Name, context.Errors);
        }

        [Parameterize("FileAuthenticationFile", "FTP/SFTP Authentication File", ValueType = ParameterValueType.Directory)]
        public string AuthenticationFilePath
        {
            get
            {
                // Only SFTP connections carry an authentication file. For other protocols the
                // getter returns an empty string and the setter ignores the value. The casts rely
                // on Details being SftpProtocolDetails whenever Protocol is Sftp.
                return Connection.Protocol == FtpProtocol.Sftp ? ((SftpProtocolDetails)Connection.Details).AuthenticationFile?.Path : string.Empty;
            }
            set
            {
                if (Connection.Protocol == FtpProtocol.Sftp)
                {
                    ((SftpProtocolDetails)Connection.Details).AuthenticationFile.SetPath(value, true);
                }
            }
        }

        [Parameterize("FilePassphrase")]
        public string FilePassphrase
        {
            get
            {
                // Follows the same SFTP-only rule as the authentication file path.
                return Connection.Protocol == FtpProtocol.Sftp ? ((SftpProtocolDetails)Connection.Details).AuthenticationFilePassphrase.Value : string.Empty;
            }
            set
            {
                if (Connection.Protocol == FtpProtocol.Sftp)
                {
                    ((SftpProtocolDetails)Connection.Details).AuthenticationFilePassphrase.Value = value;
                }
            }
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            // In transformation mode the set processor lists one remote path per input record;
            // otherwise a single listing is read.
            if (IsTransformation)
            {
                return new FtpFileSystemSetProcessor(context, this);
            }

            return new FtpFileSystemReader(context, this);
        }

        public override bool IsActionRoleAllowed(FlowActionRole role)
        {
            // Roles other than Normal and Transformation are rejected.
            return role == FlowActionRole.Normal || role == FlowActionRole.Transformation;
        }

        /// <summary>
        /// Built once and then reused, so it reflects the Name and Layout at the time of first
        /// access.
        /// </summary>
        private MetaObject TransformationMeta
        {
            get
            {
                if (_TransformationMeta == null)
                {
                    BuildTransformationMeta();
                }
                return _TransformationMeta;
            }
        }

        private void BuildTransformationMeta()
        {
            // Output elements come from the fixed layout and have CanWrite turned off.
            var outputMeta = MetaObjectBuilder.Build(Layout, "Output", true);
            _TransformationMeta = new MetaObject(Name);

            outputMeta.Elements.ForEach(element =>
            {
                element.CanWrite = false;
            });

            // Order matters: index 0 is the output part and index 1 is the Input part holding
            // RemotePath.
            _TransformationMeta.Referenced.Add(outputMeta);

            var input = new MetaObject("Input");
            // RemotePath is a string input with CanRead turned off.
            input.AddElement(new MetaElement("RemotePath", DataType.String) { CanRead = false });

            _TransformationMeta.Referenced.Add(input);
        }

        protected override Selmerel.Transfer.MetaUsage SingleMetaUsage
        {
            // In transformation mode this item both takes in and puts out data, so its single meta
            // is used both ways.
            get { return IsTransformation ? MetaUsage.Both : base.SingleMetaUsage; }
        }

        public override FlowActionTemplateType TemplateType
        {
            get
            {
                if (!IsTransformation)
                {
                    return FlowActionTemplateType.Source;
                }
                return FlowActionTemplateType.SetTransformation;
            }
        }

        public override IMetaObject InboundMeta
        {
            get
            {
                // A plain source has no inbound data.
                if (!IsTransformation)
                {
                    return null;
                }
                return TransformationMeta;
            }
        }

        public override IMetaObject OutboundMeta
        {
            get
            {
                if (!IsTransformation)
                {
                    return base.OutboundMeta;
                }
                MetaObject meta = TransformationMeta;
                return meta;
            }
        }

        public override IMetaObject DisplayMeta
        {
            get
            {
                if (!IsTransformation)
                {
                    return base.DisplayMeta;
                }
                MetaObject meta = TransformationMeta;
                return meta;
            }
        }
    }
}
