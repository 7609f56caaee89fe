/*
 * Loads shop products from the "shop_product" CSV in the singleton's constructor and serves them
 * by currency, id or store product id. A product may span several rows, one per store, and only
 * the entry matching this device's store is kept.
 */
using System.Collections.Generic;
using System;
using CsvDataManager;

namespace CsvDataManager
{
    public class CashShopProductList : SingletonWithoutMono<CashShopProductList>
    {
        readonly List<DataShopProduct> productList = new List<DataShopProduct>();

        public CashShopProductList()
        {
            CsvUtil.ParseCsvData("shop_product", AddNewProduct);
        }

        /// <summary>
        /// Has no body; the data is parsed in the constructor.
        /// </summary>
        public void LoadData()
        { }

        public void AddNewProduct(CsvParser csvParser, CsvRow row, int categoryId)
        {
            int id = row.GetInt(1);
            int priceId = row.GetInt(2);
            int priceCount = row.GetInt(3);
            string productName = row.GetString(4);
            string info = row.GetString(5);
            string iconName = row.GetString(6);
            int giftId = row.GetInt(7);
            int giftLimit = row.GetInt(8);
            int numSalesInfo = row.GetInt(9);
            // Store entries sit in columns 10 to 12: store id, store product id and price.
            int salesInfoIndex = 9;
            string cashshopPidOnCurrentDevice = string.Empty;
            string cashshopPriceOnCurrentDevice = string.Empty;

            CsvRow csvRow = row; // salseInfo가 1개 이상일때 한줄씩 내려가며 데이터를 받아야함.
            // Column 9 gives how many rows this product spans. Rows after the first are consumed
            // from the shared parser here.
            for (int salesInfoCount = 0; salesInfoCount < numSalesInfo; ++salesInfoCount)
            {
                if (salesInfoCount != 0) //첫 번째는 기존의 row에서 값을 가지고온다.
                {
                    csvRow = csvParser.NextRow();
                }

                string appStoreId = csvRow.GetString(salesInfoIndex + 1);
                // An empty store id or the Google Play id matches, and when several rows match the
                // last one wins. For example, with two rows, one for another store and one with an
                // empty id, the second row's product id and price are used.
                if (appStoreId != string.Empty &&
                    appStoreId != AppStoreType.GetAppStoreTypeString(AppStoreType.Type.GOOGLE_PLAY))
                {
                    continue;
                }

                cashshopPidOnCurrentDevice = csvRow.GetString(salesInfoIndex + 2);
                cashshopPriceOnCurrentDevice = csvRow.GetString(salesInfoIndex + 3);
            }
            // Parsed with the invariant culture, so "0.99" reads the same on every device locale.
            // If no row matched, the price string is empty and the conversion throws.
            double priceInRealMoney = Convert.ToDouble(cashshopPriceOnCurrentDevice, System.Globalization.CultureInfo.InvariantCulture);

            DataShopProduct dataShopProduct = new DataShopProduct(id, productName, info, priceId, priceCount, giftId, (float)priceInRealMoney, giftLimit, iconName, cashshopPidOnCurrentDevice);
            productList.Add(dataShopProduct);
        }

        public List<DataShopProduct> GetProductsList(PRICE_TYPE type)
        {
            List<DataShopProduct> resultList = new List<DataShopProduct>();

            foreach (DataShopProduct product in productList)
            {
                if (product.productDetailData.currencyType == type)
                {
                    resultList.Add(product);
                }
            }

            return resultList;
        }

        public DataShopProduct GetProduct(int id)
        {
            return CsvUtil.Find(productList, data => data.id == id);
        }

        /// <summary>
        /// Matches the store product id kept during parsing.
        /// </summary>
        public DataShopProduct GetProduct(string appStoreId)
        {
            return CsvUtil.Find(productList, data => data.productIDForAppStores == appStoreId);
        }
    }

}
