    /*
     * Represents an SMB connection built on SharpCifs. Construction sets a global SharpCifs client
     * property and, for a named shared connection that has no Url, replaces that name's entry in
     * the data viewer's file context. TestConnection authenticates with NTLM and checks that the
     * target exists.
     */
    using System;
    using Selmerel.Core;
    using Selmerel.Localization;
    using SharpCifs.Smb;
    using SharpCifs.Util.Sharpen;
    using Config = SharpCifs.Config;

    namespace Selmerel.Core.Files
    {
        public class FSConnectionSmb : FSConnectionBase
        {
            internal FSConnectionSmb(FtpConnectInfo info) : base(info)
            {
                // Config is SharpCifs' static configuration, so this local-port setting applies to
                // every later SMB call in the process, not only to this connection.
                Config.SetProperty("jcifs.smb.client.lport", "8137");
                if (!string.IsNullOrEmpty(info.sharedConnectionName) && string.IsNullOrEmpty(info.Url))
                {
                    var ctx = JaldaLinContext.Client.DataViewer?.GetFileContext();

                    // Only an existing entry is overwritten; an unknown name or a null DataViewer
                    // leaves the context unchanged.
                    if (ctx != null && ctx.FileConnectionInfos.ContainsKey(info.sharedConnectionName))
                    {
                        ctx.FileConnectionInfos[info.sharedConnectionName] = info;
                    }
                }
            }

            public override void TestConnection()
            {
                try
                {
                    var accessToken = new NtlmPasswordAuthentication(null, ConnectInfo.UserName.Value, ConnectInfo.Password.Value);
                    var file = new SmbFile(ConnectInfo.Url, accessToken);
                    if(!file.Exists())
                       throw new Exception();

                }
                catch (Exception e)
                {
                    // Both the not-found case and any SharpCifs failure surface as one localized
                    // provider error, with the cause kept as the inner exception.
                    throw new Exception(Localizable.Messages.ErrorConnectingToTheProvider.Text, e);
                }
                
            }
        }
    }
