/*
 * Code-behind for the order dialog. OK and Cancel set DialogResult, which MainPage reads in its
 * Closed handlers. Changing the quantity or the product recomputes the discount, unit price and
 * total text from ProductDescription.Products, and product changes reuse the quantity handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Orders
{
    public partial class EditOrder
    {
        public EditOrder()
        {
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void ProductComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The quantity handler reads only the controls and never its event args, so passing
            // null is fine here.
            quant_ValueChanged(sender, null);
        }

        private void ChildWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            
        }

        /// <summary>
        /// Quantities at or above this threshold get the product's discount, and anything below it
        /// pays full price.
        /// </summary>
        public const int DiscountNum = 10;

        private void quant_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Skips the update while the quant control field is not yet assigned.
            if (quant != null)
            {
                // SelectedIndex indexes Products directly, so a product must be selected and the
                // combo items must be in array order: 0 MyMoney, 1 FamilyAlbum, 2 ScreenSaver.
                discount.Text = DiscountEvaluator((int)quant.Value, ProductDescription.Products[ProductComboBox.SelectedIndex].Discount);
                price.Text = ProductDescription.Products[ProductComboBox.SelectedIndex].Price.ToString();

                total.Text = CostEvaluator((int)quant.Value,
                    ProductDescription.Products[ProductComboBox.SelectedIndex].Price,
                    ProductDescription.Products[ProductComboBox.SelectedIndex].Discount);
            }
        }

        private string CostEvaluator(int quant, int price, int discount)
        {
            int productCost = 0;
            if (quant < DiscountNum)
            {
                productCost = quant * price;
            }
            else
            {
                // Integer arithmetic that multiplies before dividing, so the result is truncated
                // to whole units. For example, 10 FamilyAlbum at 80 with a 15% discount gives
                // 10*80*85/100 = 680, while 9 units stay below the threshold and cost 720.
                productCost = quant * price * (100 - discount) / 100;
            }
            return productCost.ToString();
        }

        private string DiscountEvaluator(int quant, int discount)
        {
            string result;
            if (quant < DiscountNum)
            {
                // Below the threshold the shown discount is 0%, which matches the undiscounted
                // total.
                result = "0%";
            }
            else
            {
                result = discount.ToString() + "%";

            }
            return result;
        }
    }   
}
