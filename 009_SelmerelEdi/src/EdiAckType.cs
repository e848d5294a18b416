namespace Selmerel.Edi
{
	public enum EdiAckType
	{
	}
}
