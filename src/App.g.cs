// What the phone SDK's XAML build would generate for App.xaml.
using System;
using System.Windows;

namespace ImageShaker
{
    public partial class App : Application
    {
        /// <summary>
        /// Applies App.xaml: its resources and lifetime objects.
        /// </summary>
        public void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/ImageShaker;component/App.xaml", UriKind.Relative));
        }
    }
}
