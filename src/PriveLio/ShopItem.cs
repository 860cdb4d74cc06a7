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
	/// A store item: grants gainCount of item gainID ("money": game money). price.name is shown, price.priceID the SKU.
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

		// A non-consumable item is sold once: not after it was had, nor while the wallet holds what it grants.
		public bool IsSellable
		{
			get { return consumable || !Wallet.IsHad(id) && (gainID == "money" || Wallet.GetItemCount(gainID) == 0); }
		}

		public bool IsCoinPrice() { return priceType == PriceType.Coin; }
		public bool IsCashPrice() { return priceType == PriceType.Cash; }
		public string GetPrice() { return price.name; }
		public string GetPriceID() { return price.priceID; }
		public PriceType GetPriceType() { return priceType; }
		public string GetActionTarget() { return actionTarget; }
		public string GetActionMethod() { return actionMethod; }
	}
}
