/*
 * Holds one pairing of a DataType with its TypeString and raises PropertyChanged with the property
 * name on every set, even when the value is unchanged. DataType starts as String.
 */
using System;
using System.ComponentModel;
using Selmerel.Core;

namespace Selmerel.Transfer.UiSupport;

[Serializable]
public class DataTypeMap : INotifyPropertyChanged
{
    private DataType _DataType = DataType.String;
    private string _TypeString;

    public DataType DataType
    {
        get => _DataType;
        set
        {
            _DataType = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DataType"));
        }
    }

    public string TypeString
    {
        get => _TypeString;
        set
        {
            _TypeString = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TypeString"));
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;
}
