namespace Selmerel.Edi
{
	public enum EdiFileDirectionTypes
	{
	}
}
