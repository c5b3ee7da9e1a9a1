// What the phone SDK's XAML build would generate for ShakeImage.xaml.
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace ImageShaker
{
    public partial class ShakeImage : PhoneApplicationPage
    {
        internal Image image_Image;

        internal TextBlock textBlock_Loading;

        /// <summary>
        /// Applies ShakeImage.xaml and finds its named elements.
        /// </summary>
        public void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/ImageShaker;component/ShakeImage.xaml", UriKind.Relative));
            image_Image = (Image)FindName("image_Image");
            textBlock_Loading = (TextBlock)FindName("textBlock_Loading");
        }
    }
}
