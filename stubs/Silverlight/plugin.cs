// Stand-in for the Silverlight plug-in's loop; not Silverlight's API. It starts an Application, runs
// frames of 1/60 s on a clock of its own and hands keys to the root visual.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Silverlight
{
    public static class plugin
    {
        static long frames;
        internal static bool live;
        internal static readonly List<DispatcherTimer> timers = new List<DispatcherTimer>();
        internal static readonly List<Storyboard> storyboards = new List<Storyboard>();

        internal static TimeSpan Now
        {
            get { return TimeSpan.FromTicks(frames * TimeSpan.TicksPerSecond / 60); }
        }

        /// <summary>
        /// Starts the application anew: raises Startup, then Loaded for the root visual and all it holds.
        /// </summary>
        public static void Start(Application application)
        {
            frames = 0;
            live = false;
            timers.Clear();
            storyboards.Clear();
            CompositionTarget.Reset();
            application.RaiseStartup();
            application.RootVisual.RaiseLoaded();
            live = true;
        }

        /// <summary>
        /// Each frame: due timers tick, storyboards advance, then CompositionTarget.Rendering is raised.
        /// </summary>
        public static void Run(int count)
        {
            for (int i = 0; i < count; i++)
            {
                frames++;
                foreach (DispatcherTimer timer in timers.ToArray())
                    timer.Advance(Now);
                foreach (Storyboard storyboard in storyboards.ToArray())
                    storyboard.Advance(Now);
                CompositionTarget.Raise();
            }
        }

        public static void KeyDown(Key key)
        {
            Application.Current.RootVisual.RaiseKey(true, key);
        }

        public static void KeyUp(Key key)
        {
            Application.Current.RootVisual.RaiseKey(false, key);
        }
    }
}
