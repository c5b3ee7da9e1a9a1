// Stand-in for the phone's start: creates the app and hands its frame and first page to the
// console phone.
using System;
using ImageShaker;
using WindowsPhone;

namespace PhoneHost
{
    internal static class Program
    {
        private static void Main()
        {
            App app = new App();
            Phone.Run(app.RootFrame, new Uri("/MainPage.xaml", UriKind.Relative));
        }
    }
}
