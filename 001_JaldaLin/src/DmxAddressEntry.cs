/*
 * Integer entry for a DMX address from 1 to max (512 by default), starting with no value and a
 * "--" placeholder.
 */
namespace JaldaLin;

public class DmxAddressEntry : SelmerelIntegerEntry, IDmxAddressControl
{
    public SelmerelEntry AddressEntry => this;
    public int Step { get; set; }

    public DmxAddressEntry(int max = 512) : base(min: 1, max: max, def: 1, value: null)
    {
        Placeholder = "--";
        ReplaceEmptyValue = true;
    }
}
