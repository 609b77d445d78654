using System;
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

/// <summary>
/// Confirmation popup for buying one store item with gems.
/// </summary>
public class NormalPurchaseMenu : PopupMenu
{
	public Image itemImage;
	public Text nameText;

	private PurchasableVirtualItem _item;
	private Action _onBought;

	public void SetIAP(Sprite sprite, PurchasableVirtualItem item, Action onBought)
	{
		_item = item;
		_onBought = onBought;
		itemImage.sprite = sprite;
		nameText.text = item.Name;
	}

	/// <summary>
	/// Buys through PlayerData. Only when the item's balance went up does onBought run and the popup
	/// close; with too few gems PlayerData opens the gem shop over it instead.
	/// </summary>
	public void Buy()
	{
		int balanceBefore = _item.GetBalance();

		PlayerData.BuyIAP(_item);

		if (_item.GetBalance() > balanceBefore)
		{
			if (_onBought != null)
				_onBought();
			Close();
		}
	}
}
