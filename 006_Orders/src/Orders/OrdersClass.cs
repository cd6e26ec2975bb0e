/*
 * Holds one order as a set of string properties, each backed by a private field and each setter
 * writing the field and then raising PropertyChanged only when the new text differs from the old.
 * The string passed with the event is the property's own name, which is how a listener such as a
 * binding tells which column to refresh.
 */
using System.ComponentModel;

namespace Orders
{
    /// <summary>
    /// One order in the list. Every property starts as an empty string, so an order added with no
    /// card chosen still opens in Edit, and each change raises PropertyChanged so the grid shows
    /// edits written into an existing order.
    /// </summary>
    public class OrdersClass : INotifyPropertyChanged
    {
        /// <summary>
        /// Stays null until something subscribes, so the raise below has to check for that first.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Without this check, a setter called while nobody listens would throw
            // NullReferenceException.
            if (this.PropertyChanged != null)
            {
                // The name travels as plain text; if it did not match the property's name exactly,
                // a listener bound to that property would never refresh.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Starting at string.Empty rather than null means a fresh order reads "" for every field
        /// before anything is set.
        /// </summary>
        private string _Customer_name = string.Empty;

        public string Customer_name
        {
            get
            {
                return this._Customer_name;
            }

            set
            {
                // String != compares text, not references, so setting the same text again raises
                // nothing; moving from "" to null does count as a change and raises the event.
                if (this._Customer_name != value)
                {
                    this._Customer_name = value;
                    // Raised after the field is written, so a handler that reads Customer_name
                    // back sees the new value.
                    this.OnPropertyChanged("Customer_name");
                }
            }
        }

        private string _Product = string.Empty;

        public string Product
        {
            get
            {
                return this._Product;
            }

            set
            {
                if (this._Product != value)
                {
                    this._Product = value;
                    this.OnPropertyChanged("Product");
                }
            }
        }

        private string _Quantity = string.Empty;

        /// <summary>
        /// Quantity is kept as text: the setter takes any string, including "" or non-digits, with
        /// no parsing or range check.
        /// </summary>
        public string Quantity
        {
            get
            {
                return this._Quantity;
            }

            set
            {
                if (this._Quantity != value)
                {
                    this._Quantity = value;
                    this.OnPropertyChanged("Quantity");
                }
            }
        }

        private string _Date = string.Empty;

        /// <summary>
        /// Stored as text in whatever form the caller gives; nothing here parses it as a date.
        /// </summary>
        public string Date
        {
            get
            {
                return this._Date;
            }

            set
            {
                if (this._Date != value)
                {
                    this._Date = value;
                    this.OnPropertyChanged("Date");
                }
            }
        }

        private string _Street = string.Empty;

        public string Street
        {
            get
            {
                return this._Street;
            }

            set
            {
                if (this._Street != value)
                {
                    this._Street = value;
                    this.OnPropertyChanged("Street");
                }
            }
        }

        private string _City = string.Empty;

        public string City
        {
            get
            {
                return this._City;
            }

            set
            {
                if (this._City != value)
                {
                    this._City = value;
                    this.OnPropertyChanged("City");
                }
            }
        }

        private string _State = string.Empty;

        public string State
        {
            get
            {
                return this._State;
            }

            set
            {
                if (this._State != value)
                {
                    this._State = value;
                    this.OnPropertyChanged("State");
                }
            }
        }

        private string _Zip = string.Empty;

        public string Zip
        {
            get
            {
                return this._Zip;
            }

            set
            {
                if (this._Zip != value)
                {
                    this._Zip = value;
                    this.OnPropertyChanged("Zip");
                }
            }
        }

        private string _Card = string.Empty;

        /// <summary>
        /// Like the other fields, an unset Card is "" rather than null.
        /// </summary>
        public string Card
        {
            get
            {
                return this._Card;
            }

            set
            {
                if (this._Card != value)
                {
                    this._Card = value;
                    this.OnPropertyChanged("Card");
                }
            }
        }

        private string _Card_Nr = string.Empty;

        /// <summary>
        /// Kept as free text like the rest; no format or length check is made here.
        /// </summary>
        public string Card_Nr
        {
            get
            {
                return this._Card_Nr;
            }

            set
            {
                if (this._Card_Nr != value)
                {
                    this._Card_Nr = value;
                    this.OnPropertyChanged("Card_Nr");
                }
            }
        }

        private string _Expiration_Date = string.Empty;

        /// <summary>
        /// Also plain text, with no link to Date or any check that it lies in the future.
        /// </summary>
        public string Expiration_Date
        {
            get
            {
                return this._Expiration_Date;
            }

            set
            {
                if (this._Expiration_Date != value)
                {
                    this._Expiration_Date = value;
                    this.OnPropertyChanged("Expiration_Date");
                }
            }
        }
    }
}
