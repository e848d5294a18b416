/*
 * Serializable public fields describing one EDI file: path, partner, type, transaction set and
 * control numbers.
 */
using System;
namespace Selmerel.Edi;
[Serializable]
public class EdiFileInfo
{
	public string FilePath;

	public long PartnerId;

	public EdiFileTypes FileType;

	public string TxnSet;

	public string InterchangeContNum;

	public string FuncGroupNum;

	public string FuncArea;
}
