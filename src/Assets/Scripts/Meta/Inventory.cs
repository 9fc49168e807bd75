/*
 * Keeps an integer amount for each currency in a static keyed collection and stores each amount in
 * PlayerPrefs. Save and Load walk every value of CurrencyTypes, Invalid included, and write or
 * read one key per value. Add, Subtract and Set raise AmountChangedEvent with the new and old
 * amounts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Inventory
{
	public Inventory()
	{
	}

    public enum CurrencyTypes
    {
        Invalid = -1,
        Tokens = 0
    };

    public static Collection<CurrencyTypes> Currencies = new Collection<CurrencyTypes>();

    public static void Save()
    {
        foreach (CurrencyTypes currency in Enum.GetValues(typeof(CurrencyTypes)))
        {
            Currencies.Save(currency);
        }
        SaveState.Flush();
    }

    public static void Load()
    {
        foreach (CurrencyTypes currency in Enum.GetValues(typeof(CurrencyTypes)))
        {
            Currencies.Load(currency);
        }
    }

    public class Collection<T>
    {
        public delegate void ChangeEvent(T type, int newAmount, int oldAmount);
        public event ChangeEvent AmountChangedEvent;

        private Dictionary<T, int> Items = new Dictionary<T, int>();

        public void Add(T item, int amount)
        {
            // A missing item starts at zero, so Add also creates the entry.
            if (!Items.ContainsKey(item))
                Items.Add(item, 0);
            int startAmount = Items[item];
            Items[item] += amount;
            if (AmountChangedEvent != null)
                AmountChangedEvent(item, Items[item], startAmount);
        }

        public bool Subtract(T item, int amount)
        {
            // A missing item, or one holding less than the amount asked for, is refused and left
            // as it is: holding 2 and subtracting 3 returns false.
            if (!Items.ContainsKey(item) || Items[item] < amount) {
                Debug.LogWarning("Inventory item " + item + " is going into negative");
                return false;
            }

            Add(item, -amount);
            return true;
        }

        public void Set(T item, int amount)
        {
            // Removing first means the event reports an old amount of 0: setting 5 over 3 fires
            // (item, 5, 0).
            Items.Remove(item);
            Add(item, amount);
        }

        public int Get(T item)
        {
            return Items.ContainsKey(item) ? Items[item] : 0;
        }

        private string GetPlayerPrefsString(T item)
        {
            // The key includes the collection's own ToString, which is its type name unless
            // overridden.
            return "Inventory_" + ToString() + "_" + item.ToString();
        }

        public void Load(T item)
        {
            // PlayerPrefs.GetInt returns 0 for a key never saved, so a first load sets the amount
            // to zero.
            Set(item, PlayerPrefs.GetInt(GetPlayerPrefsString(item)));
        }

        public void Save(T item)
        {
            PlayerPrefs.SetInt(GetPlayerPrefsString(item), Get(item));
        }
    }
}
