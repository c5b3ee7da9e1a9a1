// Stand-in for the Windows Phone 7.1 SDK (System.Windows.Threading and System.Windows.Navigation):
// one dispatcher queue that the console phone runs after every typed line, timers on a clock
// that only the phone's `wait` moves, and the navigation service that hands on to the frame.
using System.Collections.Generic;
using Microsoft.Phone.Controls;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        internal static readonly Dispatcher Current = new Dispatcher();

        internal readonly Queue<Action> _queue = new Queue<Action>();

        /// <summary>
        /// The phone's clock: it moves only when the phone waits.
        /// </summary>
        internal TimeSpan _now;

        public void BeginInvoke(Action a)
        {
            _queue.Enqueue(a);
        }
    }

    public class DispatcherTimer
    {
        internal static readonly List<DispatcherTimer> Running = new List<DispatcherTimer>();

        private TimeSpan _last;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        /// <summary>
        /// When the next tick falls due; a zero interval still lets a millisecond pass.
        /// </summary>
        internal TimeSpan Due
        {
            get { return _last + (Interval > TimeSpan.Zero ? Interval : TimeSpan.FromMilliseconds(1)); }
        }

        public void Start()
        {
            _last = Dispatcher.Current._now;
            if (!Running.Contains(this))
            {
                Running.Add(this);
            }
        }

        public void Stop()
        {
            Running.Remove(this);
        }

        internal void RaiseTick()
        {
            _last = Due;
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
    }

    public class NavigationFailedEventArgs : EventArgs
    {
    }

    public sealed class NavigationService
    {
        private readonly PhoneApplicationFrame _frame;

        internal NavigationService(PhoneApplicationFrame frame)
        {
            _frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return _frame.Navigate(source);
        }

        public void GoBack()
        {
            _frame.GoBack();
        }
    }
}
