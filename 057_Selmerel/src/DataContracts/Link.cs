/*
 * Connects two ports by name, from a source port to a target port.
 */
namespace Selmerel.DataContracts
{
    public class Link
    {
        public string SourcePortName { get; set; }
        public string TargetPortName { get; set; }
    }
}
