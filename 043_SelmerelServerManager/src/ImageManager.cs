/*
 * Maps an HTTP method name or a YES/NO permission value to the key of its image. The match ignores
 * case, and any other text gets the generic resource path image.
 */
namespace Selmerel.ServerManager;

public class ImageManager : IProvideImageKey
{
	private const string GET = "GET";
	private const string POST = "POST";
	private const string PATCH = "PATCH";
	private const string DELETE = "DELETE";
	private const string PUT = "PUT";
	private const string NO = "NO";
	private const string YES = "YES";

	public string ResolveImage(string constraint)
	{
		// ToUpper throws on a null constraint, so callers must pass a value.
		switch (constraint.ToUpper())
		{
			case GET: return Localization.Localizable.Images.GETReq;
			case POST: return Localization.Localizable.Images.POSTReq;
			case PATCH: return Localization.Localizable.Images.PatchReq;
			case DELETE: return Localization.Localizable.Images.DeleteReq;
			case PUT: return Localization.Localizable.Images.PuTReq;
			case NO: return Localization.Localizable.Images.PermissionNo;
			case YES: return Localization.Localizable.Images.PermissionYes;
			default: return Localization.Localizable.Images.RoleResourcePathImage;
		}
	}
}
