/*
 * Holds one chest reward: its kind from ITEM_TYPE plus a double and an int amount, set by the
 * constructor.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestItem {
	public ChestItem.ITEM_TYPE itemType;

	public double doubleValue;

	public int intlValue;

    public ChestItem(ChestItem.ITEM_TYPE pType, double dValue, int iValue) {
		itemType = pType;
		doubleValue = dValue;
		intlValue = iValue;
	}

    public enum ITEM_TYPE {
		COIN,
		CASH,
		MEDAL,
		CARD
	}
}
