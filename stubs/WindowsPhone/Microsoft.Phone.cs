// Stand-in for the Windows Phone 7.1 SDK and the phone toolkit (Microsoft.Phone.Controls,
// Microsoft.Phone.Shell, Microsoft.Phone.Tasks, Microsoft.Devices.Sensors): the frame and pages,
// gestures, the application bar, the lifetime service, the photo chooser and the accelerometer.
// The console phone (Phone.cs) raises their events from typed lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Numerics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Phone.Shell;
using WindowsPhone;

namespace Microsoft.Phone.Controls
{
    /// <summary>
    /// Shows one page at a time and navigates to the page class of a .xaml of the app.
    /// </summary>
    public class PhoneApplicationFrame : FrameworkElement
    {
        /// <summary>
        /// The pages left by Navigate, the last on top; each stays until GoBack returns past it.
        /// </summary>
        private readonly Stack<PhoneApplicationPage> _backStack = new Stack<PhoneApplicationPage>();

        public object Content { get; private set; }

        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        /// <summary>
        /// Navigate finishes synchronously here: the page is built, shown and loaded before it
        /// returns, whereas the SDK's Navigate returns first and completes the navigation later.
        /// </summary>
        public bool Navigate(Uri source)
        {
            Type pageType = Xaml.PageType(Application.Current.GetType().Assembly, source);
            if (pageType == null)
            {
                // The failure arguments are empty in this stub, while the SDK's
                // NavigationFailedEventArgs carry the Uri and the exception.
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                return false;
            }
            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(pageType,
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.DoNotWrapExceptions, null, null, null);
            page.NavigationService = new NavigationService(this);
            if (Content != null)
            {
                _backStack.Push((PhoneApplicationPage)Content);
            }
            Show(page);
            return true;
        }

        /// <summary>
        /// Shows again the page that the last Navigate left and lets the page shown now go.
        /// </summary>
        public void GoBack()
        {
            Show(_backStack.Pop());
        }

        private void Show(PhoneApplicationPage page)
        {
            Console.WriteLine("navigated: " + page.GetType().Name);
            PhoneApplicationPage previous = Content as PhoneApplicationPage;
            Content = page;
            // These arguments carry no Uri, Content or NavigationMode, unlike the SDK's
            // NavigationEventArgs.
            NavigationEventArgs args = new NavigationEventArgs();
            previous?.OnNavigatedFrom(args);
            Navigated?.Invoke(this, args);
            page.OnNavigatedTo(args);
            page.RaiseLoaded();
        }
    }

    public class PhoneApplicationPage : FrameworkElement
    {
        public UIElement Content { get; set; }

        public ApplicationBar ApplicationBar { get; set; }

        public NavigationService NavigationService { get; internal set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        protected internal virtual void OnBackKeyPress(CancelEventArgs e)
        {
        }
    }

    /// <summary>
    /// Holds the gesture listener attached to an element.
    /// </summary>
    public static class GestureService
    {
        private static readonly ConditionalWeakTable<DependencyObject, GestureListener> _listeners = new ConditionalWeakTable<DependencyObject, GestureListener>();

        /// <summary>
        /// Gives null when no listener was set on the element, unlike the toolkit, whose
        /// GetGestureListener creates and attaches a new listener.
        /// </summary>
        public static GestureListener GetGestureListener(DependencyObject obj)
        {
            GestureListener listener;
            return _listeners.TryGetValue(obj, out listener) ? listener : null;
        }

        public static void SetGestureListener(DependencyObject obj, GestureListener value)
        {
            _listeners.AddOrUpdate(obj, value);
        }
    }

    public class GestureListener
    {
        public event EventHandler<DragDeltaGestureEventArgs> DragDelta;

        public event EventHandler<PinchStartedGestureEventArgs> PinchStarted;

        public event EventHandler<PinchGestureEventArgs> PinchDelta;

        internal void RaiseDragDelta(double horizontalChange, double verticalChange)
        {
            DragDelta?.Invoke(this, new DragDeltaGestureEventArgs { HorizontalChange = horizontalChange, VerticalChange = verticalChange });
        }

        /// <summary>
        /// A pinch: PinchStarted, then a PinchDelta for each distance ratio.
        /// </summary>
        internal void RaisePinch(IEnumerable<double> distanceRatios)
        {
            PinchStarted?.Invoke(this, new PinchStartedGestureEventArgs());
            foreach (double ratio in distanceRatios)
            {
                PinchDelta?.Invoke(this, new PinchGestureEventArgs { DistanceRatio = ratio });
            }
        }
    }

    public class DragDeltaGestureEventArgs : EventArgs
    {
        public double HorizontalChange { get; internal set; }

        public double VerticalChange { get; internal set; }
    }

    public class PinchStartedGestureEventArgs : EventArgs
    {
    }

    public class PinchGestureEventArgs : EventArgs
    {
        public double DistanceRatio { get; internal set; }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    /// <summary>
    /// The app's lifetime: Launching at the phone's start, Closing when its input ends.
    /// </summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ClosingEventArgs> Closing;

        /// <summary>
        /// This stub never raises Activated or Deactivated. The SDK raises them when the app
        /// returns from or goes into the background.
        /// </summary>
        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        internal void RaiseLaunching()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        internal void RaiseClosing()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ApplicationBar
    {
        public IList Buttons { get; } = new List<object>();

        public IList MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }

        public bool IsEnabled { get; set; } = true;

        public event EventHandler Click;

        internal void RaiseClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
    }
}

namespace Microsoft.Phone.Tasks
{
    /// <summary>
    /// The photo chooser: the next typed line is a file's path, or empty to cancel.
    /// </summary>
    public class PhotoChooserTask
    {
        public bool ShowCamera { get; set; }

        public int PixelWidth { get; set; }

        public int PixelHeight { get; set; }

        public event EventHandler<PhotoResult> Completed;

        public void Show()
        {
            // Show blocks on a typed line, and ShowCamera, PixelWidth and PixelHeight are ignored,
            // so the photo is never cropped. The result also has no TaskResult, unlike the SDK's
            // PhotoResult; a cancel leaves both ChosenPhoto and Error null.
            string path = Console.In.ReadLine();
            Console.WriteLine("chosen: " + path);
            PhotoResult result = new PhotoResult();
            if (!string.IsNullOrWhiteSpace(path))
            {
                try
                {
                    result.ChosenPhoto = new MemoryStream(File.ReadAllBytes(path.Trim()));
                }
                catch (Exception e)
                {
                    result.Error = e;
                }
            }
            Dispatcher.Current.BeginInvoke(() => Completed?.Invoke(this, result));
        }
    }

    public class PhotoResult : EventArgs
    {
        public Stream ChosenPhoto { get; internal set; }

        public Exception Error { get; internal set; }
    }
}

namespace Microsoft.Devices.Sensors
{
    /// <summary>
    /// Gets the phone's readings while started.
    /// </summary>
    public class Accelerometer
    {
        internal static readonly List<Accelerometer> Started = new List<Accelerometer>();

        public event EventHandler<SensorReadingEventArgs<AccelerometerReading>> CurrentValueChanged;

        /// <summary>
        /// Readings come only from typed tilt commands, never on a timed interval as on a device.
        /// </summary>
        public void Start()
        {
            if (!Started.Contains(this))
            {
                Started.Add(this);
            }
        }

        public void Stop()
        {
            Started.Remove(this);
        }

        internal void RaiseReading(Vector3 acceleration)
        {
            AccelerometerReading reading = new AccelerometerReading { Acceleration = acceleration };
            CurrentValueChanged?.Invoke(this, new SensorReadingEventArgs<AccelerometerReading> { SensorReading = reading });
        }
    }

    public struct AccelerometerReading
    {
        public Vector3 Acceleration { get; internal set; }
    }

    public class SensorReadingEventArgs<T> : EventArgs
    {
        public T SensorReading { get; internal set; }
    }
}
