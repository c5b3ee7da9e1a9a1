// What the phone SDK's XAML build would generate for MainPage.xaml.
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace ImageShaker
{
    public partial class MainPage : PhoneApplicationPage
    {
        internal Image image_Image;

        /// <summary>
        /// Applies MainPage.xaml and finds its named elements.
        /// </summary>
        public void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/ImageShaker;component/MainPage.xaml", UriKind.Relative));
            image_Image = (Image)FindName("image_Image");
        }
    }
}
