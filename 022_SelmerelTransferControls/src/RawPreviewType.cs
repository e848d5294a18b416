/*
 * Body formats a raw preview can show, passed to IRawPreview.GetBody.
 */
namespace Selmerel.TransferControls
{
	public enum RawPreviewType
	{
		Json,
		GraphQL,
	}
}
