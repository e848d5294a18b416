/*
 * Extends IProgram with program and set ids and an optional double submaster.
 */
using System.Xml.Serialization;

namespace JaldaLin
{
    public interface ISceneProgram : IProgram
    {
        int ProgramId { get; set; }
        int SetId { get; set; }

        bool HasSubmaster { get; set; }
        double Submaster { get; set; }
    }
}
