/*
 * Binds the shared currency label to the token count.
 */
using UnityEngine;

public class HUDInvTokens : HUDInvCurrency
{
	protected override Inventory.CurrencyTypes CurrencyType
	{
		get
		{
			return Inventory.CurrencyTypes.Tokens;
		}
	}
}
