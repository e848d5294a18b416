/*
 * Exposes one element of a CP object to the ComponentModel property system, taking its name,
 * caption, description, type and display format from the meta element. GetValue turns stored
 * values into formatted text or dates for display. SetValue writes back into the owning object by
 * element index unless ReadOnly is set.
 */
namespace Selmerel.WindowsControlsWPF;

using System;
using System.Windows;
using System.ComponentModel;
using Core;

public class CollectionPropertyDescriptor : PropertyDescriptor
{
    private readonly CPObject _CpObj;
    private readonly CPElement _Element;
    private readonly CPMetaElement _MetaElement;

    public bool AllowEdit { get; set; } = true;
    /// <summary>
    /// Public field that defaults to true. The owning wrapper sets it after construction, and
    /// IsReadOnly and SetValue both read it.
    /// </summary>
    public bool ReadOnly = true;
    /// <summary>
    /// A single space shared by all these descriptors, so they fall into one category.
    /// </summary>
    public override string Category { get; } = " ";

    /// <summary>
    /// The caption passed to the base is the label when it is non-empty, otherwise the name. Name
    /// below always returns the meta name, so a grid can show the label yet identify the property
    /// by its name.
    /// </summary>
    public CollectionPropertyDescriptor(CPElement elt, CPMetaElement metaElement,
        CPObject cpObj, bool allowEdit) :
        base(metaElement.Label != null && metaElement.Label != "" ?//If label is set, then use label else use Name
        metaElement.Label : metaElement.Name, null)
    {
        _MetaElement = metaElement;
        this._Element = elt;
        this._CpObj = cpObj;
        this.AllowEdit = allowEdit;
    }

    public override AttributeCollection Attributes
    {
        get
        {
            return new AttributeCollection(null);
        }
    }

    public override bool CanResetValue(object component)
    {
        return false;
    }

    public override Type ComponentType
    {
        get
        {
            return null;
        }
    }

    public override string Description
    {
        get
        {
            return _MetaElement.Description;
        }
    }

    public override object GetValue(object component)
    {
        //Check which DataType 
        if (_MetaElement.DataType == DataType.Date)
        {
            // The OLE Automation zero date is read as no date, so it shows as empty. Only a boxed
            // DateTime with exactly those ticks matches.
            DateTime date = DateTime.FromOADate(0);
            if (date.Equals(_Element.Value))
                return null;
        }

        try
        {
            // Null or blank values skip formatting and fall through to the raw value.
            if (_Element.Value != null && _Element.Value.ToString().Trim().Length > 0)
            {
                if (_MetaElement.DataType == DataType.Real)
                {
                    double num = Convert.ToDouble(_Element.Value);
                    // A format from the meta element wins, otherwise N2 is used, so 1234.5 shows
                    // as 1,234.50 under an English culture. The result is a string, not a double.
                    return num.ToString(_MetaElement.Format != null && _MetaElement.Format.Trim().Length > 0 ? _MetaElement.Format : "N2");
                }
                else if (_MetaElement.DataType == DataType.Decimal)
                {
                    decimal num = Convert.ToDecimal(_Element.Value);
                    return num.ToString(_MetaElement.Format != null && _MetaElement.Format.Trim().Length > 0 ? _MetaElement.Format : "N2");
                }
                else if (_MetaElement.DataType == DataType.Integer)
                {
                    long num = Convert.ToInt64(_Element.Value);
                    // The # default prints no group separators, and for zero it prints an empty
                    // string.
                    return num.ToString(_MetaElement.Format != null && _MetaElement.Format.Trim().Length > 0 ? _MetaElement.Format : "#");
                }
                else if (_MetaElement.DataType == DataType.Date)
                {
                    // Parses the text, keeps only the short date and parses that again, which
                    // drops the time of day. The result is a DateTime.
                    return Convert.ToDateTime(Convert.ToDateTime(_Element.Value.ToString().Trim()).ToShortDateString());
                }
                else if (_MetaElement.DataType == DataType.Time)
                {
                    DateTime date = Convert.ToDateTime(_Element.Value);
                    // T is the long time pattern of the current culture.
                    return date.ToString(_MetaElement.Format != null && _MetaElement.Format.Trim().Length > 0 ? _MetaElement.Format : "T");
                }
            }

        }
        catch (FormatException)
        {
        }
        catch (ArgumentException)
        {
        }

        // Reached for other data types, for null or blank values, and when a conversion throws
        // FormatException or ArgumentException.
        return _Element.Value;
    }

    public override bool IsReadOnly
    {
        get
        {
            return ReadOnly;
        }
    }

    public override string Name
    {
        get
        {
            return _MetaElement.Name;
        }
    }

    public override Type PropertyType
    {
        get
        {
            return GetSystemTypeForMetaElement(_MetaElement.DataType);
        }
    }

    public override void ResetValue(object component)
    {
    }

    public override bool ShouldSerializeValue(object component)
    {
        return true;
    }

    public override void SetValue(object component, object value)
    {
        if (!ReadOnly)
        {
            // The element is looked up in the owning object by its Index, and the component
            // argument is not used.
            _CpObj.Elements[_Element.Index].Value = value;
        }
    }

    //Helper Function to return which System Type is associated with a DataType
    internal static Type GetSystemTypeForMetaElement(DataType dt)
    {
        switch (dt)
        {
            case DataType.Integer:
                return typeof(int);
            case DataType.String:
                return typeof(string);
            case DataType.Date:
                return typeof(DateTime);
            case DataType.Real:
                return typeof(double);
            case DataType.Decimal:
                return typeof(decimal);
            case DataType.Boolean:
                return typeof(bool);
            default:
                return typeof(object);
        }
    }

    protected override void OnValueChanged(object component, EventArgs e)
    {
        base.OnValueChanged(component, e);
    }
}
