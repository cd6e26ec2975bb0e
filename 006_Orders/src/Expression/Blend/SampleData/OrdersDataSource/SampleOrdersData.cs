/*
 * A bindable sample-data root: content raises PropertyChanged and exposes a pageCollection, an
 * observable collection of empty page objects. Its constructor fills itself from a XAML resource
 * in the Orders assembly only when that resource stream is found, and it swallows any exception
 * from the load, so the object stays usable with whatever the collection holds.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using Orders;

namespace Expression.Blend.SampleData.OrdersDataSource
{
    public class content : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// Created at field initialisation, so the collection exists before LoadComponent runs, and
        /// the getter-only property always hands out this same instance.
        /// </summary>
        private pageCollection _pageCollection = new pageCollection();
    
        public content()
        {			
            try
            {
                Uri resourceUri = new Uri("/Orders;component/SampleData/OrdersDataSource/OrdersDataSource.xaml", UriKind.Relative);
                // Loading only when the stream is found means a missing resource leaves the object
                // empty instead of going through the exception path.
                if (Application.GetResourceStream(resourceUri) != null)
                {
                    Application.LoadComponent(this, resourceUri);
                }
            }
            catch (Exception)
            {
            }
        }
    
        public pageCollection pageCollection
        {
            get
            {
                return this._pageCollection;
            }
        }
    }

    public class pageCollection : ObservableCollection<page>
    {
    }

    public class page
    {
    }
}
