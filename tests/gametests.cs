/*
 * xUnit tests that play the game through the plugin class, with key events and whole frames, and
 * read the page back by element name. xUnit builds a new instance per test, and its constructor
 * restarts the plugin, so each test begins from a fresh game at frame zero. Helpers hold a key for
 * one frame, step the craft toward a spot, and steer under or around enemy bullets. Chase keeps
 * its last target in a field so that a test can inspect the bullet that hit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Silverlight;
using Xunit;

namespace SpaceShoot.Tests
{
    // Each test starts the game as the host does and plays it through keys and frames.
    public class gametests
    {
        readonly FrameworkElement page;
        /// <summary>
        /// Last bullet Chase steered under; it is kept when no bullet qualifies, and a test reads
        /// it after the hit.
        /// </summary>
        UIElement chased;

        public gametests()
        {
            plugin.Start(new App());
            page = (FrameworkElement)Application.Current.RootVisual;
        }

        T Find<T>(string name)
        {
            return (T)page.FindName(name);
        }

        string Text(string name)
        {
            return Find<TextBlock>(name).Text;
        }

        double Left(string name)
        {
            return Canvas.GetLeft(Find<UIElement>(name));
        }

        double Top(string name)
        {
            return Canvas.GetTop(Find<UIElement>(name));
        }

        /// <summary>
        /// Gone means no longer a direct child of LayoutRoot; the element is still found by name.
        /// </summary>
        bool OnField(string name)
        {
            return Find<Panel>("LayoutRoot").Children.Contains(Find<UIElement>(name));
        }

        bool Red(string name)
        {
            SolidColorBrush brush = Find<TextBlock>(name).Foreground as SolidColorBrush;
            return brush != null && brush.Color.Equals(Colors.Red);
        }

        IEnumerable<UIElement> Bullets()
        {
            return Enumerable.Range(1, 6).Select(i => Find<UIElement>("eb" + i));
        }

        /// <summary>
        /// Holds the key down for exactly one frame; null just advances a frame.
        /// </summary>
        void Frame(Key? key)
        {
            if (key != null)
                plugin.KeyDown(key.Value);
            plugin.Run(1);
            if (key != null)
                plugin.KeyUp(key.Value);
        }

        /// <summary>
        /// Dead band of 2 on each side, so at 4 a frame the craft settles: at 100 with x = 103 it
        /// steps right to 104 and stops, 1 away.
        /// </summary>
        void Toward(double x)
        {
            double at = Left("craft");
            Frame(x > at + 2 ? Key.Right : x < at - 2 ? Key.Left : (Key?)null);
        }

        /// <summary>
        /// Gives up after 300 frames; the target is the enemy's left minus 13, read again each
        /// frame as the enemy moves.
        /// </summary>
        void Aim(int enemy)
        {
            for (int i = 0; i < 300 && Math.Abs(Left("craft") - Left("e" + enemy) + 13) > 2; i++)
                Toward(Left("e" + enemy) - 13);
        }

        // Whether an enemy bullet low enough to arrive soon would hit the craft at x.
        bool Threat(double x)
        {
            // For example, with x = 200 a bullet at top 300 and left 220 counts, since 220 - 27 =
            // 193 lies in 190..230.
            return Bullets().Any(b => Canvas.GetTop(b) >= 250 && Canvas.GetTop(b) < 385
                && Canvas.GetLeft(b) - 27 >= x - 10 && Canvas.GetLeft(b) - 27 <= x + 30);
        }

        // Steers under the lowest enemy bullet still able to hit, for frames or until the shield label reads shield.
        void Chase(string shield, int frames)
        {
            for (int i = 0; i < frames && Text("craftshield") != shield; i++)
            {
                // Takes the lowest bullet whose top is under 375, or else the previous target; the
                // craft's left is steered to 37 left of that bullet's.
                chased = Bullets().Where(b => Canvas.GetTop(b) < 375).OrderByDescending(Canvas.GetTop).FirstOrDefault() ?? chased;
                Toward(chased == null ? Left("craft") : Canvas.GetLeft(chased) - 37);
            }
        }

        void ChaseUntil(string shield)
        {
            Chase(shield, 5000);
            Assert.Equal(shield, Text("craftshield"));
        }

        // Aims at enemy k and fires, dodging enemy bullets, until its label reads 0.
        void ShootDown(int k)
        {
            // Enemies are named from e0 but labelled from E1, so e3 reports as E4 on e4msg.
            string label = "e" + (k + 1) + "msg";
            for (int i = 0; i < 3000 && Text(label) != "E" + (k + 1) + " : 0"; i++)
            {
                double at = Left("craft"), aim = Left("e" + k) - 13;
                // Dodge right if the current spot is threatened, wait if the next step toward the
                // aim is threatened, otherwise step, and fire once within 2.
                if (Threat(at))
                    Frame(Key.Right);
                else if (Math.Abs(at - aim) > 2 && Threat(at + Math.Sign(aim - at) * 4))
                    Frame(null);
                else if (Math.Abs(at - aim) > 2)
                    Toward(aim);
                else
                {
                    // The tests fire by raising only KeyUp for Space.
                    plugin.KeyUp(Key.Space);
                    plugin.Run(1);
                }
            }
        }

        [Fact]
        public void Start_fills_the_labels_and_sets_the_enemies_moving()
        {
            Assert.Equal("Shield : 5", Text("craftshield"));
            for (int i = 1; i <= 7; i++)
                Assert.Equal("E" + i + " : 5", Text("e" + i + "msg"));
            Assert.Equal(Visibility.Collapsed, Find<UIElement>("popup").Visibility);
            // Left and top of e0 to e6 interleaved, 14 values, each of which must change.
            Func<double[]> positions = () => Enumerable.Range(0, 7).SelectMany(i => new[] { Left("e" + i), Top("e" + i) }).ToArray();
            double[] before = positions();
            plugin.Run(10);
            double[] after = positions();
            Assert.All(Enumerable.Range(0, 14), i => Assert.NotEqual(before[i], after[i]));
        }

        [Fact]
        public void Steer_moves_four_a_frame_and_keeps_between_the_bounds()
        {
            plugin.Run(1);
            double start = Left("craft");
            plugin.KeyDown(Key.Right);
            plugin.Run(10);
            Assert.Equal(start + 40, Left("craft"));
            // With both keys held, the craft stays put.
            plugin.KeyDown(Key.Left);
            plugin.Run(10);
            Assert.Equal(start + 40, Left("craft"));
            plugin.KeyUp(Key.Right);
            plugin.Run(100);
            Assert.InRange(Left("craft"), -24, -19);
            plugin.KeyUp(Key.Left);
            plugin.KeyDown(Key.Right);
            plugin.Run(200);
            Assert.InRange(Left("craft"), 539, 544);
        }

        [Fact]
        public void Shoot_takes_one_point_a_shot_with_one_bullet_in_flight()
        {
            Aim(3);
            plugin.KeyUp(Key.Space);
            plugin.Run(5);
            // A second release while the bullet flies must not restart it: its top keeps
            // shrinking.
            double top = Top("bul");
            plugin.KeyUp(Key.Space);
            plugin.Run(1);
            Assert.True(Top("bul") < top);
            plugin.Run(60);
            Assert.Equal("E4 : 4", Text("e4msg"));
            ShootDown(3);
            Aim(3);
            plugin.KeyUp(Key.Space);
            // Shooting an enemy already at 0 leaves it at 0.
            plugin.Run(60);
            Assert.Equal("E4 : 0", Text("e4msg"));
        }

        [Fact]
        public void Enemy_bullet_takes_one_point_of_shield_once_and_the_label_turns_red_at_two()
        {
            ChaseUntil("Shield : 4");
            // The bullet that hit sits at top 450, the top every bullet shows once no enemy fires.
            Assert.Equal(450, Canvas.GetTop(chased));
            // Five more frames must not take a second point for the same bullet.
            plugin.Run(5);
            Assert.Equal("Shield : 4", Text("craftshield"));
            ChaseUntil("Shield : 3");
            Assert.False(Red("craftshield"));
            ChaseUntil("Shield : 2");
            Assert.True(Red("craftshield"));
        }

        [Fact]
        public void End_shows_the_popup_once_when_the_shield_is_gone()
        {
            ChaseUntil("Shield : 0");
            Assert.Equal(Visibility.Visible, Find<UIElement>("popup").Visibility);
            Assert.Equal("You Lost !", Text("msgfinal"));
            Assert.StartsWith("Total Time : ", Text("lbltime"));
            // Gone from LayoutRoot but still findable, so Chase can read its left.
            Assert.False(OnField("craft"));
            string time = Text("lbltime");
            // The time label must not change later, so the end is handled once.
            plugin.Run(60);
            Assert.Equal(time, Text("lbltime"));
            // 600 more frames of chasing must not push the shield below 0.
            Chase("Shield : -1", 600);
            Assert.Equal("Shield : 0", Text("craftshield"));
        }

        [Fact]
        public void End_shows_the_popup_when_all_seven_are_down_and_downed_enemies_leave_and_stop_firing()
        {
            for (int k = 0; k < 7; k++)
            {
                ShootDown(k);
                Assert.True(Red("e" + (k + 1) + "msg"));
                Assert.False(OnField("e" + k));
            }
            Assert.Equal(Visibility.Visible, Find<UIElement>("popup").Visibility);
            Assert.Equal("Congrats Captain. You Won !", Text("msgfinal"));
            Assert.StartsWith("Total Time : ", Text("lbltime"));
            // After three seconds, each of the next five must find all six bullets at 450, so no
            // downed enemy fires.
            plugin.Run(180);
            for (int second = 0; second < 5; second++)
            {
                plugin.Run(60);
                Assert.All(Bullets(), b => Assert.Equal(450, Canvas.GetTop(b)));
            }
        }

        [Fact]
        public void Pause_freezes_e1_while_the_others_move_on()
        {
            plugin.Run(10);
            plugin.KeyDown(Key.S);
            plugin.KeyUp(Key.S);
            double[] before = Enumerable.Range(0, 7).Select(i => Top("e" + i)).ToArray();
            double left = Left("e1");
            plugin.Run(30);
            Assert.Equal(left, Left("e1"));
            // Only e1's top is unchanged; every other enemy's top must differ.
            Assert.All(Enumerable.Range(0, 7), i => Assert.Equal(i == 1, before[i] == Top("e" + i)));
        }

        [Fact]
        public void Explosion_shows_its_fifteen_frames_then_leaves()
        {
            Panel field = Find<Panel>("LayoutRoot");
            Aim(0);
            plugin.KeyUp(Key.Space);
            List<string> shown = new List<string>();
            explosion blast = null;
            for (int i = 0; i < 120 && (blast == null || field.Children.Contains(blast)); i++)
            {
                plugin.Run(1);
                blast = blast ?? field.Children.OfType<explosion>().FirstOrDefault();
                BitmapImage frame = blast == null ? null : ((Image)blast.FindName("expl")).Source as BitmapImage;
                // An image is recorded once per frame, only while the blast is on the field, so
                // the expected list means explosion1 to explosion15 on fifteen consecutive frames,
                // then removal.
                if (frame != null && field.Children.Contains(blast))
                    shown.Add(frame.UriSource.OriginalString);
            }
            Assert.Equal(Enumerable.Range(1, 15).Select(n => "explosion" + n + ".png"), shown);
            Assert.DoesNotContain(blast, field.Children);
        }
    }
}
