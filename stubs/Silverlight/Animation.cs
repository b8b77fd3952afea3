// Stand-in for the Silverlight runtime: storyboards and double animations of Canvas.Left and Canvas.Top,
// run on the stand-in's frame clock.
using System;
using System.Collections.Generic;
using Silverlight;

namespace System.Windows
{
    public struct Duration
    {
        public Duration(TimeSpan timeSpan)
        {
            TimeSpan = timeSpan;
        }

        public TimeSpan TimeSpan { get; }
    }
}

namespace System.Windows.Media.Animation
{
    public enum ClockState { Active, Filling, Stopped }

    public struct RepeatBehavior
    {
        internal bool forever;

        /// <summary>
        /// Only Forever is offered; Silverlight's RepeatBehavior also counts iterations or spans a
        /// duration.
        /// </summary>
        public static RepeatBehavior Forever { get { return new RepeatBehavior { forever = true }; } }
    }

    public abstract class Timeline
    {
        internal string targetName, targetProperty;
    }

    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }
        public Duration Duration { get; set; } = new Duration(TimeSpan.FromSeconds(1));
        public bool AutoReverse { get; set; }
        public RepeatBehavior RepeatBehavior { get; set; }
    }

    public class Storyboard : Timeline
    {
        class track
        {
            public DoubleAnimation animation;
            public UIElement target;
            public string property;
            public double from, to;
        }

        internal Dictionary<string, object> names;
        readonly List<track> tracks = new List<track>();
        ClockState state = ClockState.Stopped;
        bool paused;
        TimeSpan begun;

        public List<Timeline> Children { get; } = new List<Timeline>();

        public event EventHandler Completed;

        public static void SetTargetName(Timeline element, string name)
        {
            element.targetName = name;
        }

        /// <summary>
        /// Takes the path as a plain string, where Silverlight takes a PropertyPath.
        /// </summary>
        public static void SetTargetProperty(Timeline element, string path)
        {
            element.targetProperty = path;
        }

        public ClockState GetCurrentState()
        {
            return state;
        }

        public void Begin()
        {
            tracks.Clear();
            // Each child is cast to DoubleAnimation, so other timeline kinds throw here, unlike
            // Silverlight.
            foreach (DoubleAnimation a in Children)
            {
                track t = new track { animation = a, property = (a.targetProperty ?? targetProperty).Trim('(', ')') };
                t.target = (UIElement)names[a.targetName ?? targetName];
                double local;
                t.target.local.TryGetValue(t.property, out local);
                // A missing From falls back to the local value and ignores any value still
                // animated, whereas Silverlight starts from the current animated value.
                t.from = a.From ?? local;
                t.to = a.To ?? local;
                tracks.Add(t);
            }
            state = ClockState.Active;
            paused = false;
            begun = plugin.Now;
            if (!plugin.storyboards.Contains(this))
                plugin.storyboards.Add(this);
            Apply(TimeSpan.Zero);
        }

        public void Pause()
        {
            paused = true;
        }

        public void Stop()
        {
            foreach (track t in tracks)
                t.target.animated.Remove(t.property);
            state = ClockState.Stopped;
            plugin.storyboards.Remove(this);
        }

        internal void Advance(TimeSpan now)
        {
            if (state != ClockState.Active || paused)
                return;
            if (Apply(now - begun))
            {
                state = ClockState.Filling;
                plugin.storyboards.Remove(this);
                if (Completed != null)
                    Completed(this, EventArgs.Empty);
            }
        }

        bool Apply(TimeSpan elapsed)
        {
            bool done = true;
            foreach (track t in tracks)
            {
                double d = t.animation.Duration.TimeSpan.Ticks;
                double period = t.animation.AutoReverse ? 2 * d : d;
                bool end = !t.animation.RepeatBehavior.forever && elapsed.Ticks >= period;
                double time = end ? period : period == 0 ? 0 : elapsed.Ticks % period;
                double progress = d == 0 ? 1 : time <= d ? time / d : (period - time) / d;
                t.target.animated[t.property] = t.from + (t.to - t.from) * progress;
                done &= end;
            }
            return done;
        }
    }
}
