/*
 * Keeps a text label in step with one currency amount, which a subclass picks through
 * CurrencyType.
 */
using System.Text;
using UnityEngine;

public abstract class HUDInvCurrency : UILabelBase
{
	public delegate void OnChangeF(Inventory.CurrencyTypes type, int newAmount, int oldAmount);

	[SerializeField]
	protected string LabelFormat = "00000";

	private bool toggleOn;

	private string StrFormat;

	public OnChangeF onChange;

	protected abstract Inventory.CurrencyTypes CurrencyType { get; }

	protected override void Awake()
	{
		base.Awake();
		// With the default format this builds "{0:00000}", so 42 displays as "00042".
		StringBuilder sb = new StringBuilder("{0:");
		sb.Append(LabelFormat);
		sb.Append("}");
		StrFormat = sb.ToString();
		// Removing the handler before adding it keeps this instance registered at most once.
		Inventory.Currencies.AmountChangedEvent -= InventoryChangeCallback;
		Inventory.Currencies.AmountChangedEvent += InventoryChangeCallback;
	}

	private void OnEnable()
	{
		// Passes the same value as new and old to refresh the label on enable, since changes are
		// ignored while inactive.
		InventoryChangeCallback(CurrencyType, Inventory.Currencies.Get(CurrencyType), Inventory.Currencies.Get(CurrencyType));
	}

	private void OnDestroy()
	{
		Inventory.Currencies.AmountChangedEvent -= InventoryChangeCallback;
	}

	protected virtual void InventoryChangeCallback(Inventory.CurrencyTypes type, int newAmount, int oldAmount)
	{
		// Events for other currencies, or for an inactive object, are dropped; onChange runs
		// before the label is rewritten.
		if(type == CurrencyType && gameObject.activeInHierarchy)
		{
			if(onChange != null)
			{
				onChange(type, newAmount, oldAmount);
			}
			LabelText.text = string.Format(StrFormat, newAmount);
		}
	}
}
