// Stand-in for the Silverlight runtime: keys, and the dispatcher's timer on the stand-in's frame clock.
using System;
using Silverlight;

namespace System.Windows.Input
{
    /// <summary>
    /// Only four keys are defined, unlike Silverlight's full Key enumeration.
    /// </summary>
    public enum Key { Left, Right, Space, S }

    public class KeyEventArgs : RoutedEventArgs
    {
        internal KeyEventArgs(Key key)
        {
            Key = key;
        }

        public Key Key { get; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);
}

namespace System.Windows.Threading
{
    public class DispatcherTimer
    {
        TimeSpan due;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            due = plugin.Now + Interval;
            if (!plugin.timers.Contains(this))
                plugin.timers.Add(this);
        }

        public void Stop()
        {
            plugin.timers.Remove(this);
        }

        internal void Advance(TimeSpan now)
        {
            if (now < due || !plugin.timers.Contains(this))
                return;
            due = now + Interval;
            if (Tick != null)
                Tick(this, EventArgs.Empty);
        }
    }
}
