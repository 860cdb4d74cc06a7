using System;

namespace PriveLio
{
	public enum PriceType
	{
		Coin,
		Cash,
		Action,
	}

	/// <summary>
	/// An item of the store. It grants gainCount of the inventory item gainID, or game money when
	/// gainID is "money". price.name is the shown price (the coin amount for Coin), price.priceID
	/// the store SKU.
	/// </summary>
	[Serializable]
	public class ShopItem
	{
		public string id;
		public LocaleString name;
		public LocaleString description;
		public bool consumable;
		public PriceType priceType;
		public Price price;
		public string gainID;
		public int gainCount;
		public string actionTarget;
		public string actionMethod;

		// A non-consumable item is sold once: not while the wallet holds what it grants.
		public bool IsSellable
		{
			get { return consumable || gainID == "money" || Wallet.GetItemCount(gainID) == 0; }
		}

		public bool IsCoinPrice() { return priceType == PriceType.Coin; }
		public bool IsCashPrice() { return priceType == PriceType.Cash; }
		public string GetPrice() { return price != null ? price.name : null; }
		public string GetPriceID() { return price != null ? price.priceID : null; }
		public PriceType GetPriceType() { return priceType; }
		public string GetActionTarget() { return actionTarget; }
		public string GetActionMethod() { return actionMethod; }
	}
}
