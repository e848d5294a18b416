namespace Selmerel.Edi
{
	public enum EdiFileSendStatus
	{
	}
}
