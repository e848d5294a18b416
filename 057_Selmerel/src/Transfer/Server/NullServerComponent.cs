/*
 * Base for components that provide no feature: responses built through GetResponse carry only the
 * base's not-started error.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Server;

public abstract class NullServerComponent : ServerComponentBase
{
    /// <summary>
    /// Without an error, marks the component Closed with a not-available message naming the
    /// concrete type, such as PythonManager; a given error is kept and the status left as the base
    /// sets it.
    /// </summary>
    protected NullServerComponent(IServerComponentHost host, ErrorInfo errorInfo = null!) :
        base(host, null!)
    {
        if (errorInfo == null)
        {
            Status = ServerComponentStatus.Closed;
            ErrorInfo = new ErrorInfo(new Exception(string.Format(
                Localization.Localizable.Messages.FeatureP0IsNotAvailableOnThisServer.Text, GetType().Name)));
            return;
        }

        ErrorInfo = errorInfo;
    }

    protected Response<T> GetResponse<T>()
    {
        return new Response<T>
        {
            ErrorInfo = GetNotStartedErrorInfo()
        };
    }

    protected Response GetResponse()
    {
        return new Response
        {
            ErrorInfo = GetNotStartedErrorInfo()
        };
    }
}
