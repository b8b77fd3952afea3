/*
 * Plays a one-shot explosion by swapping the expl image through fifteen frames on a dispatcher
 * timer, then collapses the control and removes it from its parent panel. Explode resets the
 * shared frame counter and starts a new timer, and each tick shows imgs[count] and advances count.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;


namespace SpaceShoot
{
    public partial class explosion : UserControl
    {
        /// <summary>
        /// Frames in playback order; the tick handler shows the one whose index equals count.
        /// </summary>
        BitmapImage[] imgs = new BitmapImage[] {
            new BitmapImage(new Uri("explosion1.png",UriKind.Relative)),
            new BitmapImage(new Uri("explosion2.png",UriKind.Relative)),
            new BitmapImage(new Uri("explosion3.png",UriKind.Relative)),
            new BitmapImage(new Uri("explosion4.png",UriKind.Relative)),
            new BitmapImage(new Uri("explosion5.png",UriKind.Relative)),
            new BitmapImage(new Uri("explosion6.png",UriKind.Relative)),
            new BitmapImage(new Uri("explosion7.png",UriKind.Relative)),
            new BitmapImage(new Uri("explosion8.png",UriKind.Relative)),
            new BitmapImage(new Uri("explosion9.png",UriKind.Relative)),
            new BitmapImage(new Uri("explosion10.png",UriKind.Relative)),
            new BitmapImage(new Uri("explosion11.png",UriKind.Relative)),
            new BitmapImage(new Uri("explosion12.png",UriKind.Relative)),
            new BitmapImage(new Uri("explosion13.png",UriKind.Relative)),
            new BitmapImage(new Uri("explosion14.png",UriKind.Relative)),
            new BitmapImage(new Uri("explosion15.png",UriKind.Relative))
        };

        /// <summary>
        /// Index of the next frame to show, reset to zero by Explode.
        /// </summary>
        int count = 0;

        public explosion()
        {
            InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(explosion_Loaded);
        }

        /// <summary>
        /// Makes the image visible when the control enters the visual tree.
        /// </summary>
        void explosion_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            expl.Visibility = Visibility.Visible;
        }

        public void Explode()
        {
            count = 0;
            // Each call makes its own timer, so the tick handler stops the one that raised it
            // through sender.
            DispatcherTimer dt = new DispatcherTimer();
            // TimeSpan(long) counts 100-nanosecond ticks, so this is half a microsecond and frames
            // change as often as the dispatcher runs the timer.
            dt.Interval = new TimeSpan(5);
            dt.Tick += new EventHandler(dt_Tick);
            dt.Start();
        }

        void dt_Tick(object sender, EventArgs e)
        {
            // With 15 images, indices 0 to 14 are shown, one a tick; on the tick after the last,
            // the explosion finishes.
            if (count < imgs.Length)
                expl.Source = imgs[count];
            else
            {
                expl.Visibility = Visibility.Collapsed;

                DispatcherTimer dt = (DispatcherTimer)sender;
                dt.Stop();

                // If the parent is not a Panel, the control stays in the tree, only collapsed.
                Panel parent = this.Parent as Panel;
                if (parent != null)
                    parent.Children.Remove(this);
                return;
            }
            count++;
        }


	}
}
