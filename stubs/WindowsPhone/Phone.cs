// Stand-in for the phone itself: a console phone. It starts the app on its frame, shows the page
// as text and turns typed lines (standard input) into taps, gestures, sensor readings and time.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Devices.Sensors;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using StbImageWriteSharp;

namespace WindowsPhone
{
    public static class Phone
    {
        private static bool _closed;

        /// <summary>
        /// Starts the app on the frame at the page, then runs one typed line at a time until the
        /// input ends, `quit`, or the app is closed.
        /// </summary>
        public static void Run(PhoneApplicationFrame frame, Uri uri)
        {
            Dispatcher.Current._queue.Clear();
            Dispatcher.Current._now = TimeSpan.Zero;
            DispatcherTimer.Running.Clear();
            Accelerometer.Started.Clear();
            _closed = false;

            Guard(() => PhoneApplicationService.Current?.RaiseLaunching());
            Guard(() => frame.Navigate(uri));
            RunQueue();
            string line;
            while (!_closed && (line = Console.In.ReadLine()) != null && line.Trim() != "quit")
            {
                try
                {
                    Execute(frame.Content as PhoneApplicationPage, line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception e)
                {
                    Console.WriteLine("phone: cannot do '" + line + "': " + e.Message);
                }
                RunQueue();
            }
            Guard(() => PhoneApplicationService.Current?.RaiseClosing());
        }

        /// <summary>
        /// Runs one command; what the app's code throws goes to Guard, the phone's own errors to the caller.
        /// </summary>
        private static void Execute(PhoneApplicationPage page, string[] words)
        {
            string rest = string.Join(" ", words.Skip(1));
            switch (words.FirstOrDefault())
            {
                case null:
                    break;
                case "tap":
                    double x, y;
                    if (words.Length == 3 && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                        && double.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                    {
                        TapAt(page, x, y);
                    }
                    else
                    {
                        ApplicationBarMenuItem item = page.ApplicationBar?.Buttons.Cast<ApplicationBarMenuItem>()
                            .Concat(page.ApplicationBar.MenuItems.Cast<ApplicationBarMenuItem>()).FirstOrDefault(i => i.Text == rest);
                        if (item == null || !item.IsEnabled)
                        {
                            throw new InvalidOperationException("no enabled button or menu item " + rest);
                        }
                        Guard(item.RaiseClick);
                    }
                    break;
                case "drag":
                    double dx = Number(words[1]), dy = Number(words[2]);
                    Guard(() => Listener(page).RaiseDragDelta(dx, dy));
                    break;
                case "pinch":
                    double[] ratios = words.Skip(1).Select(Number).ToArray();
                    Guard(() => Listener(page).RaisePinch(ratios));
                    break;
                case "tilt":
                    // Only the X axis is set, and Y and Z stay 0, while a real accelerometer
                    // reports all three axes, gravity included.
                    Vector3 acceleration = new Vector3((float)Number(words[1]), 0, 0);
                    foreach (Accelerometer accelerometer in Accelerometer.Started.ToArray())
                    {
                        Guard(() => accelerometer.RaiseReading(acceleration));
                    }
                    break;
                case "wait":
                    Wait(TimeSpan.FromMilliseconds(Number(words[1])));
                    break;
                case "back":
                    CancelEventArgs args = new CancelEventArgs();
                    Guard(() => page.OnBackKeyPress(args));
                    if (!args.Cancel)
                    {
                        // Any back press that the page does not cancel closes the app, even when
                        // the frame has pages on its back stack. On a real phone the back key
                        // would return to the previous page.
                        Close("back");
                    }
                    break;
                case "screen":
                    Screen(page);
                    break;
                case "save":
                    Save(page, rest);
                    break;
                default:
                    throw new InvalidOperationException("unknown command");
            }
        }

        /// <summary>
        /// Runs an action of the app's; what it throws goes to Application.UnhandledException, and
        /// if that leaves it unhandled the app is closed.
        /// </summary>
        private static void Guard(Action action)
        {
            if (_closed)
            {
                return;
            }
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (!Application.Current.RaiseUnhandledException(e))
                {
                    Close(e.GetType().Name);
                }
            }
        }

        private static void Close(string reason)
        {
            _closed = true;
            Console.WriteLine("app closed (" + reason + ")");
        }

        private static void RunQueue()
        {
            Queue<Action> queue = Dispatcher.Current._queue;
            while (!_closed && queue.Count > 0)
            {
                Guard(queue.Dequeue());
            }
        }

        /// <summary>
        /// Lets time pass: each timer ticks when it falls due, and queued work runs after each tick.
        /// </summary>
        private static void Wait(TimeSpan span)
        {
            TimeSpan end = Dispatcher.Current._now + span;
            DispatcherTimer next;
            // Time here is virtual. Timers fire only as typed waits move the clock forward, each
            // at its exact due time, not by the real clock.
            while (!_closed && (next = DispatcherTimer.Running.OrderBy(t => t.Due).FirstOrDefault(t => t.Due <= end)) != null)
            {
                Dispatcher.Current._now = next.Due;
                Guard(next.RaiseTick);
                RunQueue();
            }
            Dispatcher.Current._now = end;
        }

        /// <summary>
        /// Checks the first mark whose square holds the point.
        /// </summary>
        private static void TapAt(PhoneApplicationPage page, double x, double y)
        {
            // The hit test uses only each mark's Margin, Width and Height. It ignores alignment
            // and the parents' positions, unlike real layout, and only radio buttons can take a
            // tap.
            RadioButton mark = Visible(page).OfType<RadioButton>().FirstOrDefault(r => x >= r.Margin.Left && x < r.Margin.Left + r.Width
                && y >= r.Margin.Top && y < r.Margin.Top + r.Height);
            if (mark == null)
            {
                throw new InvalidOperationException("no mark there");
            }
            mark.IsChecked = true;
        }

        private static GestureListener Listener(PhoneApplicationPage page)
        {
            GestureListener listener = Visible(page).Select(GestureService.GetGestureListener).FirstOrDefault(l => l != null);
            return listener ?? throw new InvalidOperationException("the page has no gesture listener");
        }

        private static void Screen(PhoneApplicationPage page)
        {
            Console.WriteLine("page: " + page.GetType().Name);
            if (page.ApplicationBar != null)
            {
                foreach (ApplicationBarMenuItem button in page.ApplicationBar.Buttons)
                {
                    Console.WriteLine("button: " + button.Text + (button.IsEnabled ? " (enabled)" : " (disabled)"));
                }
                foreach (ApplicationBarMenuItem item in page.ApplicationBar.MenuItems)
                {
                    Console.WriteLine("item: " + item.Text + (item.IsEnabled ? " (enabled)" : " (disabled)"));
                }
            }
            foreach (UIElement element in Visible(page))
            {
                if (element is Image image)
                {
                    Console.WriteLine("image: " + Size(image.Source as BitmapSource));
                }
                else if (element is TextBlock text)
                {
                    Console.WriteLine("text: " + text.Text);
                }
                else if (element is RadioButton mark)
                {
                    Console.WriteLine(FormattableString.Invariant($"mark: at {mark.Margin.Left},{mark.Margin.Top} size {mark.Width}x{mark.Height} ")
                        + (mark.IsChecked == true ? "checked" : "unchecked"));
                }
            }
            Console.WriteLine("background: " + Size(Background(page)));
        }

        /// <summary>
        /// Writes the page's first shown picture, else its background, as PNG.
        /// </summary>
        private static void Save(PhoneApplicationPage page, string file)
        {
            BitmapSource picture = Visible(page).OfType<Image>().Select(i => i.Source as BitmapSource).FirstOrDefault(s => s != null) ?? Background(page);
            if (picture == null)
            {
                throw new InvalidOperationException("no picture shown");
            }
            byte[] data = new byte[picture._pixels.Length * 4];
            for (int i = 0; i < picture._pixels.Length; i++)
            {
                int p = picture._pixels[i];
                data[4 * i] = (byte)(p >> 16);
                data[4 * i + 1] = (byte)(p >> 8);
                data[4 * i + 2] = (byte)p;
                data[4 * i + 3] = (byte)(p >> 24);
            }
            using (Stream stream = File.Create(file))
            {
                new ImageWriter().WritePng(data, picture.PixelWidth, picture.PixelHeight, ColorComponents.RedGreenBlueAlpha, stream);
            }
            Console.WriteLine("saved: " + file);
        }

        private static BitmapSource Background(PhoneApplicationPage page)
        {
            return ((page.Content as Panel)?.Background as ImageBrush)?.ImageSource as BitmapSource;
        }

        private static string Size(BitmapSource picture)
        {
            return picture == null ? "none" : picture.PixelWidth + "x" + picture.PixelHeight;
        }

        /// <summary>
        /// The element and all it holds that is not collapsed.
        /// </summary>
        private static IEnumerable<UIElement> Visible(UIElement element)
        {
            if (element == null || element.Visibility == Visibility.Collapsed)
            {
                yield break;
            }
            yield return element;
            IEnumerable<UIElement> children = element is Panel panel ? panel.Children
                : element is Border border ? new[] { border.Child }
                : element is PhoneApplicationPage page ? new[] { page.Content } : new UIElement[0];
            foreach (UIElement child in children)
            {
                foreach (UIElement descendant in Visible(child))
                {
                    yield return descendant;
                }
            }
        }

        private static double Number(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
