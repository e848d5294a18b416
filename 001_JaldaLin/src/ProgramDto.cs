using System;

namespace JaldaLin;

/// <summary>
/// A program tile as the remote-control API answers it.
/// </summary>
public class ProgramDto
{
    public Guid Uuid { get; set; }
    public string Name { get; set; }
    public string NameLocalized { get; set; }
    public int Page { get; set; }
    public int Tile { get; set; }
    public ProgramFunction FunctionType { get; set; }
    public bool IsFlash { get; set; }

    public static ProgramDto FromProgram(IProgram program)
    {
        return new ProgramDto
        {
            Uuid = program.UniqueId,
            Name = program.Name,
            NameLocalized = Localization.Localize(program.Name),
            Page = program.Page,
            Tile = program.PagePosition,
            FunctionType = program.FunctionType,
            IsFlash = program.IsFlash,
        };
    }
}
