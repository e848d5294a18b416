/*
 * Lets an object be checked against a version given as three ints.
 */
using System.Xml.Serialization;

namespace JaldaLin
{
    public interface IFirmwareVersionAware
    {
        bool CheckFirmwareVersion(int v1, int v2, int v3);
    }
}
