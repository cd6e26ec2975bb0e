/*
 * Fixed product catalogue: a static array of three entries, each with a name, a price and a
 * percentage discount. Callers read it either by position through Products or by exact name
 * through GetProductDescriptionFromName. EditOrder indexes it by combo position and MainPage looks
 * it up by name, so the array order and the names must match both.
 */
namespace Orders
{
    public class ProductDescription
    {
        public string Name { get; set; }
        public int Price { get; set; }
        public int Discount { get; set; }
        
        public ProductDescription(string productName, int price, int discount)
        {
           Name = productName;
           Price = price;
           Discount = discount;
        }
        
        public static ProductDescription[] Products
        {
            get { return _products; }
        }

        public static ProductDescription GetProductDescriptionFromName(string productName)
        {
            foreach (ProductDescription productDescription in _products)
            {
                // The comparison is an exact, case-sensitive string match.
                if (productDescription.Name == productName)
                    return productDescription;
            }

            // Reached when no name matches, so callers must handle null.
            return null;
        }

        static ProductDescription[] _products =
            new ProductDescription[]
            {
                new ProductDescription("MyMoney", 100, 8),
                new ProductDescription("FamilyAlbum", 80, 15),
                new ProductDescription("ScreenSaver", 20, 10)
            };
    }
}
