namespace Selmerel.Edi
{
	public enum EdiFileActionType
	{
	}
}
