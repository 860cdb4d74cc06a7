using System;

namespace PriveLio
{
	/// <summary>
	/// An item the wallet holds. The PlatformInfo entries give the first-run counts.
	/// </summary>
	[Serializable]
	public class InventoryItem
	{
		public string id;
		public LocaleString name;
		public LocaleString description;
		public bool consumable;
		public int count;
		public bool hidden;

		public bool IsInfinite
		{
			get { return count == AppDocument.Instance.infiniteGauge; }
		}
	}
}
