/*
 * Holds two flags, IsUserExist and IsDGLicensed. The parameterless constructor leaves both false;
 * the other constructor sets both.
 */
namespace Selmerel.Core;

public class IsUserExistResponseDTO
{
    public bool IsUserExist { get; set; }
    public bool IsDGLicensed { get; set; }
    public IsUserExistResponseDTO() {}
    public IsUserExistResponseDTO(bool isUserExist, bool isDGLicensed)
    {
        IsUserExist = isUserExist;
        IsDGLicensed = isDGLicensed;
    }
}
