namespace Selmerel.Edi
{
	public enum EdiFileTypes
	{
	}
}
