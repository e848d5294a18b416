/*
 * Connection object for Dropbox storage, created by FSFileProviderDropbox.OnCreateConnection; it
 * passes its connect info to FSConnectionBase and overrides the base's connection test and its
 * authorization-URL, access-token and refresh-token members.
 */
using Selmerel.DataContracts;
using System;

namespace Selmerel.Core.Files;

public class FSConnectionDropbox : FSConnectionBase
{
    internal FSConnectionDropbox(FtpConnectInfo info) : base(info)
    {
        var authentication = info.Authentication;
    }

    public override void TestConnection()
    {
       throw new NotImplementedException();
    }

    public override string GetAuthorizationURL()
    {
        throw new NotImplementedException();
    }

    public override string GetAccessToken()
    {
        throw new NotImplementedException();
    }

    public override string GetRefreshToken(string code)
    {
        throw new NotImplementedException();
    }
}
