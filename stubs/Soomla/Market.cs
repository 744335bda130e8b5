// Stand-in for the billing SDK's price model: an item bought with real money on the app market
// (product id and price) and the market's answer for it (product id, price text).
using System.Globalization;

namespace Soomla.Store
{
	public abstract class PurchaseType
	{
	}

	public class PurchaseWithMarket : PurchaseType
	{
		internal MarketItem MarketItem { get; private set; }

		public PurchaseWithMarket(string productId, double price)
		{
			MarketItem = new MarketItem(productId, price);
		}
	}

	public class MarketItem
	{
		public string ProductId { get; private set; }
		public string MarketPriceAndCurrency { get; private set; }

		internal MarketItem(string productId, double price)
		{
			ProductId = productId;
			MarketPriceAndCurrency = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
		}
	}
}
