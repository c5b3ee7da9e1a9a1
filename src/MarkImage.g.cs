// What the phone SDK's XAML build would generate for MarkImage.xaml.
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace ImageShaker
{
    public partial class MarkImage : PhoneApplicationPage
    {
        internal Grid LayoutRoot;

        /// <summary>
        /// Applies MarkImage.xaml and finds its named elements.
        /// </summary>
        public void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/ImageShaker;component/MarkImage.xaml", UriKind.Relative));
            LayoutRoot = (Grid)FindName("LayoutRoot");
        }
    }
}
