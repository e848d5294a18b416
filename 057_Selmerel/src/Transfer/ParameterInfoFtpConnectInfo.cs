/*
 * FTP connection parameter built on the web-connection parameter, but its XML strings are
 * deserialized as FtpConnectInfo. Current values are rebuilt from CurrentValueStr when cloned or
 * printed.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class ParameterInfoFtpConnectInfo : ParameterInfoWebConnectInfo
{
    public ParameterInfoFtpConnectInfo()
    {
        DataType = DataType.FtpInfo;
    }

    /// <summary>
    /// The new value is kept as a plain string while ParameterContext.NeedsResolving reports
    /// something to resolve, rather than being parsed as FtpConnectInfo. Empty strings leave the
    /// fields untouched.
    /// </summary>
    public override void SetValues()
    {
        if (!string.IsNullOrEmpty(CurrentValueStr))
            _CurrentValue = XmlConverter.XmlToClassObject(CurrentValueStr, typeof (FtpConnectInfo));

        if (!string.IsNullOrEmpty(NewValueStr))
        {
            if (!ParameterContext.NeedsResolving(NewValueStr))
                _NewValue = XmlConverter.XmlToClassObject(NewValueStr, typeof (FtpConnectInfo));
            else
                _NewValue = XmlConverter.XmlToClassObject(NewValueStr, typeof (string));
        }
    }

    public override string GetCurrentValueStringForDistinct()
    {
        if (_CurrentValue == null)
            return string.Empty;

        return ((FtpConnectInfo)_CurrentValue).ToString();
    }

    /// <summary>
    /// Deserializes a fresh object from CurrentValueStr on each call rather than returning
    /// _CurrentValue; an empty string gives null.
    /// </summary>
    public override object GetCurrentValueClone()
    {
        if (string.IsNullOrEmpty(CurrentValueStr))
            return null;

        var value = XmlConverter.XmlToClassObject(CurrentValueStr, typeof(FtpConnectInfo));
        return value;
    }

    /// <summary>
    /// Returns null, not an empty string, when there is no current value.
    /// </summary>
    public override string ToString()
    {
        if (string.IsNullOrWhiteSpace(CurrentValueStr))
        {
            return null;
        }

        return ((FtpConnectInfo)XmlConverter.XmlToClassObject(CurrentValueStr, typeof (FtpConnectInfo))).ToString();
    }

    public override void SetCurrentValueFromDistinct(object value)
    {
        NewValue = ((ParameterInfoFtpConnectInfo)value)._NewValue;
    }

    public override bool CurrentValueEquals(object value)
    {
        if (this._CurrentValue == null || value == null)
            return false;
        else
            return ((FtpConnectInfo)this._CurrentValue).IsSameConnection((FtpConnectInfo)value);
    }
}
