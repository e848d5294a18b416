/*
 * Shared base for WPF controls that edit a Formats object. It holds the Formats being edited and
 * the data type currently shown, and it turns a format string into a sample value for that type.
 * Assigning CurrentInstance calls the SetInstance hook, and assigning DataType calls the SetHeader
 * hook; subclasses override these hooks to refresh their views. LoadFormats and SaveFormats read
 * and write the Formats as XML at the system file path that the user options give for "Formats".
 */
using System;
using System.Globalization;
using Selmerel.BaseControls;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

public class BaseFormatsControlWPF : BaseUserControlWPF
{
    /// <summary>
    /// Chooses which branch GenerateSampleValue takes. It starts as Date.
    /// </summary>
    private DataType _DataType = DataType.Date;

    private Formats _Formats;
    public Formats CurrentInstance
    {
        get => _Formats;
        set
        {
            _Formats = value;
            SetInstance();
        }
    }

    public DataType DataType
    {
        get => this._DataType;
        set
        {
            this._DataType = value;
            this.SetHeader();
        }
    }

    protected virtual void SetHeader()
    {
    }

    protected virtual void SetInstance()
    {
    }

    /// <summary>
    /// Create a sample value to show on the Format grid
    /// </summary>
    protected string GenerateSampleValue(string formatToUse)
    {
        // A null or empty format returns this empty string, so such rows show no sample.
        string strToShow = string.Empty;
        if (!string.IsNullOrEmpty(formatToUse))
        {
            try
            {
                switch (_DataType)
                {
                    case DataType.Date:
                        var dt = DateTime.Now;
                        // Days 1 to 12 are moved forward twelve days, so the day is always above
                        // 12 and cannot be read as a month number. For example, the 5th becomes
                        // the 17th.
                        if (dt.Day < 13)
                        {
                            dt = dt.AddDays(12);
                        }

                        // The invariant culture keeps month and day names the same whatever the
                        // machine culture is.
                        strToShow = dt.ToString(formatToUse, DateTimeFormatInfo.InvariantInfo);
                        break;

                    case DataType.Integer:
                        strToShow = SampleForInt(formatToUse, strToShow);
                        break;

                    case DataType.String:
                        strToShow = formatToUse;
                        break;

                    case DataType.DateTimeWithOffset:
                        var offset = DateTimeOffset.Now;
                        if (offset.Day < 13)
                        {
                            offset = offset.AddDays(12);
                        }

                        strToShow = offset.ToString(formatToUse, DateTimeFormatInfo.InvariantInfo);
                        break;
                }
            }
            catch (FormatException)
            {
                // A format that .NET cannot apply throws FormatException, and the format text
                // itself is then shown as the sample.
                strToShow = formatToUse;
            }
        }

        return strToShow;
    }

    protected string SampleForInt(string formatToUse, string strToShow)
    {
        // The sample number is scaled so its text is about as long as the format string. For
        // format "000", the first result is "123456789" (9 chars), so cut = 6. Then 123456789 /
        // 10^6 = 123.45, which truncates to 123, and the sample is "123".
        long nToShow = 123456789;

        // Unlike the date branches, this call uses the current culture.
        strToShow = nToShow.ToString(formatToUse);
        if (strToShow.Length > formatToUse.Length)
        {
            int cut = strToShow.Length - formatToUse.Length;
            nToShow = (long)(nToShow / Math.Pow(10, cut));
            strToShow = nToShow.ToString(formatToUse);
        }

        if (strToShow.Length < formatToUse.Length)
        {
            // When the text is too short, the number is multiplied by ten for each missing
            // character. It is capped at long.MaxValue so the cast back to long cannot overflow.
            int expand = formatToUse.Length - strToShow.Length;
            double sampleOrg = nToShow * Math.Pow(10, expand);
            if (sampleOrg > long.MaxValue)
            {
                nToShow = long.MaxValue;
            }
            else
            {
                nToShow = (long)sampleOrg;
            }

            strToShow = nToShow.ToString(formatToUse);
        }

        return strToShow;
    }

    public bool SaveFormats()
    {
        try
        {
            var formatsPersister = new FormatsPersister();
            formatsPersister.SaveXmlToFile(CurrentInstance, Selmerel.Transfer.UiSupport.UserOptions.Instance.GetSystemFilePath("Formats"));
        }
        catch (CPException ex)
        {
            // Only CPException is caught. The error is shown, and false tells the caller that
            // nothing was saved.
            InfoBoxWPF.ShowError(ex);
            return false;
        }

        return true;
    }

    public void LoadFormats()
    {
        var formatsPersister = new FormatsPersister();

        // A missing file gives an empty Formats instead of an error.
        if (!FilePath.FileExists(Selmerel.Transfer.UiSupport.UserOptions.Instance.GetSystemFilePath("Formats")))
        {
            // These lines write the field directly, so SetInstance is not called and loading
            // refills no subclass view.
            _Formats = new Formats();
        }
        else
        {
            _Formats = formatsPersister.LoadXmlFromFile(Selmerel.Transfer.UiSupport.UserOptions.Instance.GetSystemFilePath("Formats"));
        }
    }
}
