/*
 * Main order list page. It keeps an ObservableCollection of OrdersClass, seeds it with fixed
 * sample orders and binds it to OrdersDataGrid, so adds and removes show up in the grid. New and
 * Edit each open an EditOrder dialog stored in editwin and attach a different Closed handler, and
 * Edit first copies the selected order into the dialog's controls. When the dialog closes with
 * DialogResult true, the handlers copy the controls back, either into the selected order or into a
 * new order that is appended. Card and product strings are mapped to radio buttons and combo
 * indexes in both directions, so they must match ProductDescription's names and the combo's item
 * order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;

namespace Orders
{
    public partial class MainPage : UserControl
    {
        /// <summary>
        /// The grid's item source, so any Add or Remove here is shown in the grid.
        /// </summary>
        ObservableCollection<OrdersClass> OrdersCollection = new ObservableCollection<OrdersClass>();
        /// <summary>
        /// The close handlers read the controls from this field, not from sender, so it must still
        /// refer to the dialog that raised Closed.
        /// </summary>
        EditOrder editwin;

        public MainPage()
        {
            InitializeComponent();
            PopulateOrders();
            OrdersDataGrid.ItemsSource = OrdersCollection;
        }

        private void PopulateOrders()
        {
            // Every field, Quantity included, is stored as a string. EditButton_Click parses
            // Quantity as a double, maps Card to a radio button and looks Product up by name, so
            // the seed values must fit those forms.
            OrdersCollection.Add(new OrdersClass() { 
                Customer_name = "John Smith Jr",
                Product = "MyMoney",
                Quantity = "1",
                Date = "07.05.2009",
                Street = "12, Orange Blvd",
                City = "Grovetown, CA",
                State = "US",
                Zip = "123456-7890",
                Card = "VISA",
                Card_Nr = "555777555777",
                Expiration_Date = "12.09.2013"
            });

            OrdersCollection.Add(new OrdersClass()
            {
                Customer_name = "Clare Jefferson",
                Product = "FamilyAlbum",
                Quantity = "2",
                Date = "05.04.2009",
                Street = "23, Owk Street",
                City = "Greentown, CA",
                State = "US",
                Zip = "83294-6271",
                Card = "MasterCard",
                Card_Nr = "770000770000",
                Expiration_Date = "03.03.2012"
            });

            OrdersCollection.Add(new OrdersClass()
            {
                Customer_name = "Susan McLaren",
                Product = "MyMoney",
                Quantity = "1",
                Date = "12.05.2008",
                Street = "7, Flower Street",
                City = "Earlcastle",
                State = "Great Britain",
                Zip = "15295-3201",
                Card = "MasterCard",
                Card_Nr = "999888777888",
                Expiration_Date = "04.04.2013"
            });

            OrdersCollection.Add(new OrdersClass()
            {
                Customer_name = "Charles Dodgeson",
                Product = "MyMoney",
                Quantity = "1",
                Date = "12.05.2009",
                Street = "45, Stone st.",
                City = "Bringtone, TX",
                State = "US",
                Zip = "45382-8722",
                Card = "American Express",
                Card_Nr = "333222333222",
                Expiration_Date = "11.07.2013"
            });

            OrdersCollection.Add(new OrdersClass()
            {
                Customer_name = "Steve Johns",
                Product = "ScreenSaver",
                Quantity = "1",
                Date = "04.04.2008",
                Street = "17, Park Avenue",
                City = "Salmon Island",
                State = "Canada",
                Zip = "12487-0239",
                Card = "MasterCard",
                Card_Nr = "444555444555",
                Expiration_Date = "03.03.2011"
            });

            OrdersCollection.Add(new OrdersClass()
            {
                Customer_name = "Samuel Clemens",
                Product = "ScreenSaver",
                Quantity = "2",
                Date = "12.12.2009",
                Street = "3, Garden st.",
                City = "Hillsberry, UT",
                State = "US",
                Zip = "29872-4736",
                Card = "MasterCard",
                Card_Nr = "885614",
                Expiration_Date = "02.03.2012"
            });

            OrdersCollection.Add(new OrdersClass()
            {
                Customer_name = "Bob Feather",
                Product = "FamilyAlbum",
                Quantity = "1",
                Date = "03.12.2010",
                Street = "14, North av.",
                City = "Milltown, WI",
                State = "US",
                Zip = "24521-5783",
                Card = "VISA",
                Card_Nr = "111222111222",
                Expiration_Date = "12.06.2014"
            });

            OrdersCollection.Add(new OrdersClass()
            {
                Customer_name = "Mark Smith",
                Product = "FamilyAlbum",
                Quantity = "1",
                Date = "02.02.2010",
                Street = "9, Maple Valley",
                City = "Whitestone, British Columbia",
                State = "Canada",
                Zip = "34538-1857",
                Card = "VISA",
                Card_Nr = "77007700770",
                Expiration_Date = "05.01.2014"
            });
        }

        /// <summary>
        /// Opens a blank dialog. The result is handled in OnNewEditOrdersClosed, which adds a new
        /// order.
        /// </summary>
        private void NewButton_Click(object sender, RoutedEventArgs e)
        {
            editwin = new EditOrder();
            editwin.Closed += new EventHandler(OnNewEditOrdersClosed);
            // Nothing after Show reads the result; all of it is read in the Closed handler.
            editwin.Show();
        }

        private void OrdersDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Writes the dialog's values into whatever row is selected in the grid when the dialog
        /// closes.
        /// </summary>
        private void OnEditOrdersClosed(object sender, EventArgs e)
        {
            EditOrder result = (EditOrder)sender;
            // DialogResult is a nullable bool, so both false and null count as cancel and leave
            // the order untouched.
            if (result.DialogResult == true)
            {
                OrdersClass editedOrder = (OrdersClass)OrdersDataGrid.SelectedItem;
                editedOrder.Customer_name = editwin.cname.Text;
                // The double is stored back as text. A whole value such as 3 becomes "3", which
                // double.Parse can read again on the next edit.
                editedOrder.Quantity = editwin.quant.Value.ToString();
                editedOrder.Date = editwin.date.Text;
                editedOrder.Street = editwin.street.Text;
                editedOrder.State = editwin.state.Text;
                editedOrder.Zip = editwin.zip.Text;
                editedOrder.City = editwin.city.Text;
                editedOrder.Expiration_Date = editwin.expdate.Text;
                editedOrder.Card_Nr = editwin.cardno.Text;

                // The three checks are independent, so a later checked button would overwrite an
                // earlier one. If none is checked, Card keeps its previous value.
                if (editwin.radioButton_visa.IsChecked == true)
                {
                    editedOrder.Card = "VISA";
                }

                if (editwin.radioButton_mc.IsChecked == true)
                {
                    editedOrder.Card = "MasterCard";

                }

                if (editwin.radioButton_ae.IsChecked == true)
                {
                    editedOrder.Card = "American Express";

                }

                // The combo index maps back to the product name in ProductDescription's array
                // order. Any other index, such as -1 for no selection, leaves Product unchanged.
                switch (editwin.ProductComboBox.SelectedIndex)
                {
                    case 0:
                        {
                            editedOrder.Product = "MyMoney";
                            break;
                        }

                    case 1:
                        {
                            editedOrder.Product = "FamilyAlbum";
                            break;
                        }

                    case 2:
                        {
                            editedOrder.Product = "ScreenSaver";
                            break;
                        }
                }
            }

        }

        /// <summary>
        /// Builds a new order from the dialog's controls and appends it only when the dialog was
        /// confirmed.
        /// </summary>
        private void OnNewEditOrdersClosed(object sender, EventArgs e)
        {
            EditOrder result = (EditOrder)sender;
            if (result.DialogResult == true)
            {
                // Any field not assigned below keeps the OrdersClass default.
                OrdersClass newOrder = new OrdersClass();
                newOrder.Customer_name = editwin.cname.Text;
                newOrder.Quantity = editwin.quant.Value.ToString();
                newOrder.Date = editwin.date.Text;
                newOrder.Street = editwin.street.Text;
                newOrder.State = editwin.state.Text;
                newOrder.Zip = editwin.zip.Text;
                newOrder.City = editwin.city.Text;
                newOrder.Expiration_Date = editwin.expdate.Text;
                newOrder.Card_Nr = editwin.cardno.Text;

                // With no card chosen, Card keeps its empty default on the new order.
                if (editwin.radioButton_visa.IsChecked == true)
                {
                    newOrder.Card = "VISA";
                }

                if (editwin.radioButton_mc.IsChecked == true)
                {
                    newOrder.Card = "MasterCard";

                }

                if (editwin.radioButton_ae.IsChecked == true)
                {
                    newOrder.Card = "American Express";

                }

                // Same index-to-name mapping as in the edit handler. With no product selected,
                // Product is left at its default.
                switch (editwin.ProductComboBox.SelectedIndex)
                {
                    case 0:
                        {
                            newOrder.Product = "MyMoney";
                            break;
                        }
                    case 1:
                        {
                            newOrder.Product = "FamilyAlbum";
                            break;
                        }
                    case 2:
                        {
                            newOrder.Product = "ScreenSaver";
                            break;
                        }

                }

                // Adding to the bound collection is what makes the new row appear in the grid.
                OrdersCollection.Add(newOrder);
                OrdersDataGrid.ItemsSource = OrdersCollection;
            }
        }

        /// <summary>
        /// Opens the dialog pre-filled from the selected order. On confirm, OnEditOrdersClosed
        /// writes the values back.
        /// </summary>
        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            OrdersClass order = (OrdersClass)OrdersDataGrid.SelectedItem;
            // With no selection the button does nothing.
            if (order != null)
            {
                editwin = new EditOrder();
                editwin.Closed += new EventHandler(OnEditOrdersClosed);
                editwin.cname.Text = order.Customer_name.ToString();
                // Quantity must hold a number, because double.Parse throws on any other text.
                editwin.quant.Value = double.Parse(order.Quantity.ToString());
                editwin.date.Text = order.Date.ToString();
                editwin.street.Text = order.Street.ToString();
                editwin.state.Text = order.State.ToString();
                editwin.zip.Text = order.Zip.ToString();
                editwin.city.Text = order.City.ToString();
                editwin.expdate.Text = order.Expiration_Date.ToString();
                editwin.cardno.Text = order.Card_Nr.ToString();

                // A Card value other than the three names leaves every radio button unchecked.
                switch (order.Card.ToString())
                {
                    case "VISA":
                    {
                        editwin.radioButton_visa.IsChecked = true;
                        break;
                    }

                    case "MasterCard":
                    {
                        editwin.radioButton_mc.IsChecked = true;
                        break;
                    }
                    
                    case "American Express":
                    {
                        editwin.radioButton_ae.IsChecked = true;
                        break;
                    }

                }

                // GetProductDescriptionFromName returns null for an unknown name, so Product must
                // be one of the three catalogue names here.
                editwin.price.Text = ProductDescription.GetProductDescriptionFromName
                    (order.Product.ToString()).Price.ToString();

                // Setting the index can raise the dialog's SelectionChanged, which recomputes
                // price, discount and total from the combo position.
                switch (order.Product.ToString())
                {
                    case "MyMoney":
                    {
                        editwin.ProductComboBox.SelectedIndex = 0;
                        break;
                    }

                    case "FamilyAlbum":
                    {
                        editwin.ProductComboBox.SelectedIndex = 1;
                        break;
                    }

                    case "ScreenSaver":
                    {
                        editwin.ProductComboBox.SelectedIndex = 2;
                        break;
                    }
                }

                // The dialog is shown only after every control has been filled.
                editwin.Show();
            }
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when no row is selected, so this guards the cast and the
            // removal.
            if (OrdersDataGrid.SelectedIndex >= 0)
            {
                OrdersClass deleteOrder = (OrdersClass)OrdersDataGrid.SelectedItem;
                // Removing the order from the bound collection removes its row from the grid.
                OrdersCollection.Remove(deleteOrder);
            }

        }
    }

    

}
