/*
 * Gives the XML loader a concrete list type for the OAuth presets.
 */
using System.Collections.Generic;

namespace Selmerel.TransferControls
{
	public class OauthRequestTokenPropertyCollection : List<OauthRequestTokenProperty>
	{
		public OauthRequestTokenPropertyCollection()
		{
		}
	}
}
