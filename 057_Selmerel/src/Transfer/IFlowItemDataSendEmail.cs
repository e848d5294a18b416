/*
 * Settings for sending an email: sender and recipient lists, subject and body with an HTML flag,
 * the mail connection, up to five attachment paths and OAuth2 authenticator info.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using System.Runtime.CompilerServices;

namespace Selmerel.Transfer;

public interface IFlowItemDataSendEmail : IFlowItemData
{
    string         From                 { get; set; }
    string         To                   { get; set; }
    string         CC                   { get; set; }
    string         BCC                  { get; set; }
    string         Subject              { get; set; }
    string         Body                 { get; set; }
    bool           IsBodyHtml           { get; set; }
    WebConnectInfo EmailConnection      { get; set; }
    /// <summary>
    /// Five separate attachment slots are declared rather than a list, so adding another attachment
    /// means a new member here and in every implementer.
    /// </summary>
    FilePath       AttachmentPath       { get; set; }
    FilePath       AttachmentPath2      { get; set; }
    FilePath       AttachmentPath3      { get; set; }
    FilePath       AttachmentPath4      { get; set; }
    FilePath       AttachmentPath5      { get; set; }
    /// <summary>
    /// Carried alongside EmailConnection, so an implementer may need both to authenticate the send.
    /// </summary>
    OAuth2AutheticatorInfoBase OAuth2AuthenticatorInfo { get; set; }
}
