// Stand-in for the billing SDK's economy model: the currencies, currency packs, goods and
// categories a store's assets describe.
namespace Soomla.Store
{
	public abstract class VirtualItem
	{
		public string Name { get; private set; }
		public string Description { get; private set; }
		public string ItemId { get; private set; }

		protected VirtualItem(string name, string description, string itemId)
		{
			Name = name;
			Description = description;
			ItemId = itemId;
		}
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId)
			: base(name, description, itemId)
		{
		}
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType { get; private set; }

		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId)
		{
			PurchaseType = purchaseType;
		}
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		internal int CurrencyAmount { get; private set; }
		internal string CurrencyItemId { get; private set; }

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
			CurrencyAmount = currencyAmount;
			CurrencyItemId = currencyItemId;
		}
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}
	}

	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}
	}

	/// <summary>
	/// Unlike the SDK's equippable good, which also takes an equipping model when built, this stub
	/// takes none.
	/// </summary>
	public class EquippableVG : LifetimeVG
	{
		public EquippableVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}
	}

	public class UpgradeVG : VirtualGood
	{
		public UpgradeVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}
	}

	/// <summary>
	/// Empty in this stub, unlike the SDK's category, which holds a name and the item ids of its
	/// goods.
	/// </summary>
	public class VirtualCategory
	{
	}
}
