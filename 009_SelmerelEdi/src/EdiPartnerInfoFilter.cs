/*
 * Adds a PartnerId to the key and audit columns inherited from EdiDataBase.
 */
using System;
namespace Selmerel.Edi;
[Serializable]
public class EdiPartnerInfoFilter : EdiDataBase
{
	public long PartnerId { get; set; }

}
