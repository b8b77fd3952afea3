/*
 * Runs a shooting game on a canvas: the player's craft moves left and right with the arrow keys
 * and fires one shot when Space is released, while seven enemies move on storyboards and a
 * one-second timer makes one of six of them fire. The per-frame Rendering handler acts as the main
 * loop: it tests the player's shot against enemies, tests enemy bullets against the craft, moves
 * the craft, then checks for a win or loss. Key state is shared through a dictionary that the key
 * handlers fill and the frame loop reads. Hit counts are kept in shield counters mirrored into
 * text blocks, and enemy bullets in flight are kept in a list that firing adds to and storyboard
 * completion removes from. Page_Loaded wires the keys, starts the enemy storyboards and the timer,
 * and records the start time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;


namespace SpaceShoot
{
    public partial class Page : UserControl
    {
        /// <summary>
        /// Maps a key code to whether that key is held. KeyDown sets it to true and KeyUp sets it
        /// to false, and the frame loop reads it through isDown, so holding a key moves the craft
        /// on every frame rather than at the keyboard's repeat rate.
        /// </summary>
        Dictionary<int, bool> _pressedKeys = new Dictionary<int, bool>();

        /// <summary>
        /// Start and end of play, set in Page_Loaded and at game end; their difference is shown as
        /// the total time.
        /// </summary>
        DateTime stime = new DateTime();
        DateTime etime = new DateTime();

        /// <summary>
        /// Left position the craft should take, changed by SPEED pixels per frame while an arrow is
        /// held, kept within LEFT and RIGHT by SetCraftPosition.
        /// </summary>
        double posX = 0;
        int SPEED = 4;
        double LEFT = -20, RIGHT = 540;
        /// <summary>
        /// Craft shield: each enemy bullet hit takes one off, and at zero the craft is removed and
        /// the game is lost.
        /// </summary>
        int C_S = 5;
        /// <summary>
        /// Hits left for each enemy. DamageEnemy pairs them with the elements one step lower in
        /// number, so E1_S belongs to e0 and E7_S to e6.
        /// </summary>
        int E1_S = 5, E2_S = 5, E3_S = 5, E4_S = 5, E5_S = 5, E6_S = 5, E7_S = 5;

        /// <summary>
        /// Enemy bullets that EnemyHitTest checks against the craft. Each enemy reuses one bullet
        /// element, so an entry stands for that enemy's current shot.
        /// </summary>
        List<enemybullet> activenemybullet = new List<enemybullet>();

        bool gameOver = false;

        /// <summary>
        /// The explosion added to the canvas on the latest hit. EnemyHitTest reuses it, while
        /// HitEnemyTest swaps in a new one.
        /// </summary>
        explosion lastExplosion = new explosion();
        
        
        
            
        public Page()
        {
            InitializeComponent();
            
            Loaded += new RoutedEventHandler(Page_Loaded);
            // Rendering fires once per frame, which makes CompositionTarget_Rendering the game
            // loop.
            CompositionTarget.Rendering += new EventHandler(CompositionTarget_Rendering);


        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The key handlers are attached to the application's root visual, so key presses are
            // seen wherever focus lies within it.
            Application.Current.RootVisual.KeyDown += new KeyEventHandler(RootVisual_KeyDown);
            Application.Current.RootVisual.KeyUp += new KeyEventHandler(RootVisual_KeyUp);
            e0left.Begin();
            e0top.Begin();
            e1left.Begin();
            e1top.Begin();
            e2left.Begin();
            e2top.Begin();
            e3left.Begin();
            e3top.Begin();
            e4left.Begin();
            e4top.Begin();
            e5left.Begin();
            e5top.Begin();
            e6left.Begin();
            e6top.Begin();         

            // Every second dt_Tick picks an enemy to fire.
            DispatcherTimer dt = new DispatcherTimer();
            
            dt.Interval = new TimeSpan(0,0,1);
            
            dt.Tick += new EventHandler(dt_Tick);
                
            dt.Start();
            
            
              

            craftshield.Text = "Shield : " + C_S;
            e1msg.Text = "E1 : " + E1_S;
            e2msg.Text = "E2 : " + E2_S;
            e3msg.Text = "E3 : " + E3_S;
            e4msg.Text = "E4 : " + E4_S;
            e5msg.Text = "E5 : " + E5_S;
            e6msg.Text = "E6 : " + E6_S;
            e7msg.Text = "E7 : " + E7_S;
            // The clock starts here, so the time shown at the end counts from load.
            stime = DateTime.Now;
            
        }

        private void dt_Tick(object sender, EventArgs e)
        {
                // Next(1, 7) returns a value from 1 through 6, so each tick one of e0 to e5 is
                // chosen; e6 is not among the choices. FireByEnemy ignores an enemy that has
                // already been removed, so those ticks pass without a shot.
                Random rand = new Random(DateTime.Now.Millisecond);
                
                int turn = rand.Next(1, 7);

                
                if(turn == 1)
                    FireByEnemy(e0);
                else if(turn == 2)
                    FireByEnemy(e1);
                else if (turn == 3)
                    FireByEnemy(e2);
                else if (turn == 4)
                    FireByEnemy(e3);
                else if (turn == 5)
                    FireByEnemy(e4);
                else
                    FireByEnemy(e5);

        }


        void RootVisual_KeyUp(object sender, KeyEventArgs e)
        {
            // A shot is fired on release rather than on press, so holding Space gives one shot and
            // not a stream.
            _pressedKeys[(int)e.Key] = false;
            if (e.Key == Key.Space)
                FireBulletAtEnemy();
            
            // Releasing S pauses both of e1's movement storyboards, which leaves that enemy
            // standing still.
            if (e.Key == Key.S)
            {
                e1left.Pause();
                e1top.Pause();
                
            }

        }

        
        void RootVisual_KeyDown(object sender, KeyEventArgs e)
        {
            _pressedKeys[(int)e.Key] = true;
            
            
        }

        void CompositionTarget_Rendering(object sender, EventArgs e)
        {

            // Both hit tests run before the craft moves, so they use the positions left by the
            // previous frame and the current animation values.
            HitEnemyTest();
            EnemyHitTest();
            if (isDown(Key.Left))
            {
                posX -= SPEED;

            }
            if (isDown(Key.Right))
            {
                posX += SPEED;
            }

            // posX is changed first and then clamped against the craft's current left. Example:
            // craft at -18 with Left held gives posX -22, which is drawn because -18 is still
            // above -20; on the next frame posX goes to -26, the craft's -22 is at or below LEFT,
            // so posX becomes -19.
            SetCraftPosition();

            CheckWinOrLose();
        }

        private void CheckWinOrLose()
        {
            // The gameOver flag makes the end popup and the time fill in only once. Rendering keeps
            // calling this method on every frame after the game ends.
            if (!gameOver)
            {
                if (C_S <= 0)
                {
                    popup.Visibility = Visibility.Visible;
                    msgfinal.Text = "You Lost !";
                    etime = DateTime.Now;

                    TimeSpan ts = etime.Subtract(stime);

                    lbltime.Text = "Total Time : " + ts.ToString() + "\nRefresh the page to play again";
                    gameOver = true;
                }

                if (E1_S <= 0 && E2_S <= 0 && E3_S <= 0 && E4_S <= 0 && E5_S <= 0 && E6_S <= 0 && E7_S <= 0)
                {
                    e1msg.Text = "E1 : 0";
                    e2msg.Text = "E2 : 0";
                    e3msg.Text = "E3 : 0";
                    e4msg.Text = "E4 : 0";
                    e5msg.Text = "E5 : 0";
                    e6msg.Text = "E6 : 0";
                    e7msg.Text = "E7 : 0";

                    popup.Visibility = Visibility.Visible;
                    msgfinal.Text = "Congrats Captain. You Won !";
                    etime = DateTime.Now;

                    TimeSpan ts = etime.Subtract(stime);

                    lbltime.Text = "Total Time : " + ts.ToString() + "\nRefresh the page to play again.\n\n(Tip : Try and beat your own time)";
                    gameOver = true;
                }
            }
            
            
        }

        /// <summary>
        /// Takes the shared explosion off the canvas if it is there. Adding an element that already
        /// has a parent throws, so this must run before lastExplosion is added again.
        /// </summary>
        public void removeexplosion()
        {
            if (LayoutRoot.Children.Contains(lastExplosion))
                LayoutRoot.Children.Remove(lastExplosion);


        }


        /// <summary>
        /// Tests each tracked enemy bullet against the craft. The offsets of +10 on the bullet top,
        /// +40 on the craft top and -27 on the bullet left move the two elements' corners to points
        /// where they can be compared.
        /// </summary>
        private void EnemyHitTest()
        {
            double bullett, bulletl, craftt, craftl;

            foreach (enemybullet bull in activenemybullet)
            {
                bullett = Canvas.GetTop(bull) + 10;


                bulletl = (Canvas.GetLeft(bull)) - 27;
                
                // Example: bullet at top 300 and left 150 with the craft at top 270 and left 110
                // gives bullett 310, craftt 310 and bulletl 123. 310 is at least 310 and below
                // 385, and 123 lies in 100 to 140, so the craft is hit.
                craftt = (Canvas.GetTop(craft)) + 40;
                craftl = Canvas.GetLeft(craft);

 
                


                
                // An enemy bullet counts as reaching the craft only while its top plus 10 is at or
                // below the craft's top plus 40 and still above 385. Once a bullet passes 385 it
                // can no longer hit, even though its animation runs on to 450. A removed craft is
                // not hit.
                if (bullett >= craftt && bullett < 385 && LayoutRoot.Children.Contains(craft))
                {
                    
                    // The horizontal test accepts a bullet whose shifted left lies from 10 before
                    // to 30 after the craft's left.
                    if (bulletl >= craftl - 10 && bulletl <= craftl + 30)
                    {
                        
                        // The bullet's name chooses which enemy storyboard to stop. The bullet is
                        // then moved down to 450, out of the band that counts as a hit.
                        switch (bull.Name)
                        {
                            case "eb1":
                                {
                                    e0fire.Stop();
                                    Canvas.SetTop(eb1, 450);
                                    break;
                                }
                            case "eb2":
                                {
                                    e1fire.Stop();
                                    Canvas.SetTop(eb2, 450);
                                    break;
                                }
                            case "eb3":
                                {
                                    e2fire.Stop();
                                    Canvas.SetTop(eb3, 450);
                                    break;
                                }
                            case "eb4":
                                {
                                    e3fire.Stop();
                                    Canvas.SetTop(eb4, 450);
                                    break;
                                }
                            case "eb5":
                                {
                                    e4fire.Stop();
                                    Canvas.SetTop(eb5, 450);
                                    break;
                                }
                            case "eb6":
                                {
                                    e5fire.Stop();
                                    Canvas.SetTop(eb6, 450);
                                    break;
                                }
                        }
                        
                        removeexplosion();
                        
                        // The one shared explosion is moved to the hit. With the example above it
                        // is placed at top 270 and left 88.
                        LayoutRoot.Children.Add(lastExplosion);
                        Canvas.SetTop(lastExplosion, bullett - 40);
                        Canvas.SetLeft(lastExplosion, bulletl - 35);
                        C_S -= 1;

                        // At 2 or fewer the shield text turns red as a warning. The colour is
                        // never set back.
                        if (C_S <= 2)
                            craftshield.Foreground = new SolidColorBrush(Colors.Red);

                        // Removing the craft also ends further hits, since the test above needs
                        // the craft to be on the canvas.
                        if (C_S <= 0)
                            LayoutRoot.Children.Remove(craft);

                        craftshield.Text = "Shield : " + C_S;
                       
                        lastExplosion.Explode();
                    }
                }
                
            }

        }
        

        /// <summary>
        /// Tests the player's single shot bul against each enemy that is still on the canvas.
        /// Example: enemy at top 50 and left 100 with the shot at top 60 and left 120: 60 lies in
        /// 40 to 90 and 113 lies in 100 to 135, so e is hit.
        /// </summary>
        private void HitEnemyTest()
        {
            double bullett = Canvas.GetTop(bul);
            double bulletleft = Canvas.GetLeft(bul);

            // The array order e0 to e6 matches the cases in DamageEnemy, which maps e0 to E1_S
            // through e6 to E7_S.
            enemy[] enemies = new enemy[7]{e0,e1,e2,e3,e4,e5,e6};

            foreach(enemy e in enemies)
            {
                double enemyt = Canvas.GetTop(e);
                double enemyl = Canvas.GetLeft(e);

                // An enemy is hit when the bullet's top lies between 10 above and 40 below the
                // enemy's top, and the bullet's left minus 7 lies within 35 to the right of the
                // enemy's left. A removed enemy is not hit.
                if (bullett <= enemyt + 40 && bullett >= enemyt - 10 && LayoutRoot.Children.Contains(e))
                {

                    if (bulletleft - 7 >= enemyl && bulletleft - 7 <= enemyl + 35)
                    {

                        DamageEnemy(e);
                        // Stopping the shot and moving it to 450 ends it at the first enemy it
                        // hits, so one shot does not damage several enemies as the loop goes on.
                        fire.Stop();
                        Canvas.SetTop(bul, 450);

                        // A new explosion is made for every hit on an enemy, so earlier ones stay
                        // on screen. Since lastExplosion is replaced, removeexplosion only removes
                        // the most recent one.
                        lastExplosion = new explosion();

                        LayoutRoot.Children.Add(lastExplosion);
                        Canvas.SetTop(lastExplosion, enemyt-40);
                        Canvas.SetLeft(lastExplosion, enemyl-35);
                        lastExplosion.Explode();
                        

                    }
                }


            }

        }

        /// <summary>
        /// Takes one hit off the counter that matches e's name. At exactly 0 it stops that enemy's
        /// movement storyboards, removes it from the canvas and shows its counter in red. A removed
        /// enemy can no longer be hit, so the counter does not go below 0 by this path, and
        /// CheckWinOrLose sees every counter reach it.
        /// </summary>
        private void DamageEnemy(enemy e)
        {
            switch (e.Name)
            {
                case "e0":
                    {
                        E1_S -= 1;
                        if (E1_S == 0)
                        {
                            e0top.Stop();
                            e0left.Stop();
                            LayoutRoot.Children.Remove(e0);
                            e1msg.Text = "E1 : 0";
                            e1msg.Foreground = new SolidColorBrush(Colors.Red);
                        }
                        else
                            e1msg.Text = "E1 : " + E1_S;

                        break;
                    }

                case "e1":
                    {
                        E2_S -= 1;

                        if (E2_S == 0)
                        {
                            e1top.Stop();
                            e1left.Stop();
                            LayoutRoot.Children.Remove(e1);
                            e2msg.Text = "E2 : 0";
                            e2msg.Foreground = new SolidColorBrush(Colors.Red);
                        }
                        else
                            e2msg.Text = "E2 : " + E2_S;
                       

                        break;
                    }

                case "e2":
                    {
                        E3_S -= 1;

                        if (E3_S == 0)
                        {
                            e2top.Stop();
                            e2left.Stop();
                            LayoutRoot.Children.Remove(e2);
                            e3msg.Text = "E3 : 0";
                            e3msg.Foreground = new SolidColorBrush(Colors.Red);
                        }
                        else
                            e3msg.Text = "E3 : " + E3_S;

                        break;
                    }

                case "e3":
                    {
                        E4_S -= 1;

                        if (E4_S == 0)
                        {
                            e3top.Stop();
                            e3left.Stop();
                            LayoutRoot.Children.Remove(e3);
                            e4msg.Text = "E4 : 0";
                            e4msg.Foreground = new SolidColorBrush(Colors.Red);
                        }
                        else
                            e4msg.Text = "E4 : " + E4_S;


                        break;
                    }

                case "e4":
                    {
                        E5_S -= 1;

                        if (E5_S == 0)
                        {
                            e4top.Stop();
                            e4left.Stop();
                            LayoutRoot.Children.Remove(e4);
                            e5msg.Text = "E5 : 0";
                            e5msg.Foreground = new SolidColorBrush(Colors.Red);
                        }
                        else
                            e5msg.Text = "E5 : " + E5_S;

                        break;
                    }

                case "e5":
                    {
                        E6_S -= 1;


                        if (E6_S == 0)
                        {
                            e5top.Stop();
                            e5left.Stop();
                            LayoutRoot.Children.Remove(e5);
                            e6msg.Text = "E6 : 0";
                            e6msg.Foreground = new SolidColorBrush(Colors.Red);
                        }
                        else
                            e6msg.Text = "E6 : " + E6_S;

                        break;
                    }

                case "e6":
                    {
                        E7_S -= 1;

                        if (E7_S == 0)
                        {
                            e6top.Stop();
                            e6left.Stop();
                            LayoutRoot.Children.Remove(e6);
                            e7msg.Text = "E7 : 0";
                            e7msg.Foreground = new SolidColorBrush(Colors.Red);
                        }
                        else
                            e7msg.Text = "E7 : " + E7_S;

                        break;
                    }

            }
        }

        /// <summary>
        /// Starts the player's shot from the craft's nose toward the top of the screen. The
        /// animation target values are set on every call, but Begin runs only when the storyboard
        /// is not already active and the shield is above 0, so only one shot is in flight at a time
        /// and a destroyed craft cannot fire.
        /// </summary>
        private void FireBulletAtEnemy()
        {
            double left,top;


            left = Canvas.GetLeft(craft);

            top = Canvas.GetTop(craft); 
            // The vertical animation runs from the craft's top to -30, above the visible area. The
            // horizontal one ends at left + 37.5, the same x the shot starts at, so it flies
            // straight up.
            dafire.From = top;
            dafire.To = -30;
            dafire1.To = left + 37.5;
            
            
            
            if (!fire.GetCurrentState().Equals(ClockState.Active))
                if (C_S > 0)
                {
                    
                    // The shot starts 27 below the craft's top and 37.5 right of its left.
                    Canvas.SetTop(bul, top + 27);
                    Canvas.SetLeft(bul, left + 37.5);
                    fire.Begin();
                }
            
            
        }

        /// <summary>
        /// Fires the bullet that belongs to enemy e, only while e is still on the canvas. Each case
        /// puts its bullet at the enemy's top + 30 and left + 23.5 and animates it straight down to
        /// 450. Example: an enemy at left 100 and top 50 fires from (123.5, 80). The bullet is
        /// first added to the tracked list so EnemyHitTest sees it at once.
        /// </summary>
        private void FireByEnemy(enemy e)
        {
            if (LayoutRoot.Children.Contains(e))
            {
                
                double eleft = Canvas.GetLeft(e);
                double etop = Canvas.GetTop(e);

                
                switch (e.Name)
                {
                    
                   case "e0":
                    {

                            AddActiveBullet(eb1);

                            
                                Canvas.SetTop(eb1, (etop + 30));
                                Canvas.SetLeft(eb1, eleft + 23.5);

                                dae0fire.From = etop + 30;
                                dae0fire.To = 450;
                                dae0fire1.To = eleft + 23.5;
                                
                                // Begin is skipped while this enemy's bullet is still in flight,
                                // so each enemy has at most one active shot.
                                if (!e0fire.GetCurrentState().Equals(ClockState.Active))
                                    e0fire.Begin();

                            break;
                    }
                  
                        
                    case "e1":
                    {
                        
                        
                            AddActiveBullet(eb2);

                            
                                Canvas.SetTop(eb2, (etop + 30));
                                Canvas.SetLeft(eb2, eleft + 23.5);

                                dae1fire.From = etop + 30;
                                dae1fire.To = 450;
                                dae1fire1.To = eleft + 23.5;
                                
                                if (!e1fire.GetCurrentState().Equals(ClockState.Active))
                                    e1fire.Begin();
                            
                            break;
                            
                        
                            
                    }
                   
                    case "e2":
                    {
                    
                        
                        
                            AddActiveBullet(eb3);

                            
                                Canvas.SetTop(eb3, (etop + 30));
                                Canvas.SetLeft(eb3, eleft + 23.5);

                                dae2fire.From = etop + 30;
                                dae2fire.To = 450;
                                dae2fire1.To = eleft + 23.5;
                                
                                if (!e2fire.GetCurrentState().Equals(ClockState.Active))
                                    e2fire.Begin();
                            

                            break;
                            
                        
                        
                    }
                    
                    case "e3":
                    {
                        
                        
                            AddActiveBullet(eb4);

                        
                                Canvas.SetTop(eb4, (etop + 30));
                                Canvas.SetLeft(eb4, eleft + 23.5);

                                dae3fire.From = etop + 30;
                                dae3fire.To = 450;
                                dae3fire1.To = eleft + 23.5;

                                if (!e3fire.GetCurrentState().Equals(ClockState.Active))
                                    e3fire.Begin();

                            break;
                            
                        
                            
                    }
                   
                    case "e4":
                    {
                       
                    
                            AddActiveBullet(eb5);

                            
                                Canvas.SetTop(eb5, (etop + 30));
                                Canvas.SetLeft(eb5, eleft + 23.5);
                                
                                dae4fire.From = etop + 30;
                                dae4fire.To = 450;
                                dae4fire1.To = eleft + 23.5;
                                if (!e4fire.GetCurrentState().Equals(ClockState.Active))
                                    e4fire.Begin();
                            

                            break;
                            
                        
                            
                    }
                            
                    case "e5":
                    {
                        
                        
                            AddActiveBullet(eb6);

                            
                                Canvas.SetTop(eb6, (etop + 30));
                                Canvas.SetLeft(eb6, eleft + 23.5);

                                dae5fire.From = etop + 30;
                                dae5fire.To = 450;
                                dae5fire1.To = eleft + 23.5;
                                if (!e5fire.GetCurrentState().Equals(ClockState.Active))
                                    e5fire.Begin();
                            

                            break;
                            
                        
                        
                    }
                        
                    


                }

            }

         
            
        }

        /// <summary>
        /// The check stops the same reused bullet element from being listed twice when its enemy
        /// fires again before the last shot has finished.
        /// </summary>
        private void AddActiveBullet(enemybullet eb)
        {
            if (!activenemybullet.Contains(eb))
                activenemybullet.Add(eb);

        }

        /// <summary>
        /// Keeps the craft between LEFT and RIGHT by moving posX one pixel inside the edge whenever
        /// the craft's last drawn left has reached or passed it. The position is applied only while
        /// the shield is at least 0.
        /// </summary>
        private void SetCraftPosition()
        {

            if (Canvas.GetLeft(craft) <= LEFT)
            {
                posX = LEFT + 1;
            }

            else if (Canvas.GetLeft(craft) >= RIGHT)
            {
                posX = RIGHT - 1;
            }

            if (C_S >= 0)
                Canvas.SetLeft(craft, posX);
            
        }

        /// <summary>
        /// A key never pressed has no entry and counts as up.
        /// </summary>
        private bool isDown( Key key)
        {
            if (_pressedKeys.ContainsKey((int)key))
            {
                return _pressedKeys[(int)key];
            }
            return false;

        }
        /// <summary>
        /// When the player's shot finishes its flight without a hit, it is moved to 450, the same
        /// resting spot used after a hit.
        /// </summary>
        private void sbbul_Completed(object sender, EventArgs e)
        {
            Canvas.SetTop(bul, 450);
        }

        /// <summary>
        /// Each enemy's completion handler drops that enemy's bullet from the tracked list, so
        /// EnemyHitTest stops checking it until the enemy fires again.
        /// </summary>
        private void e0fire_Completed(object sender, EventArgs e)
        {


            activenemybullet.Remove(eb1);
        }

        private void e1fire_Completed(object sender, EventArgs e)
        {

            activenemybullet.Remove(eb2);
        }

        private void e2fire_Completed(object sender, EventArgs e)
        {

            activenemybullet.Remove(eb3);
        }

        private void e3fire_Completed(object sender, EventArgs e)
        {

            activenemybullet.Remove(eb4);

        }

        private void e4fire_Completed(object sender, EventArgs e)
        {

            activenemybullet.Remove(eb5);
        }

        private void e5fire_Completed(object sender, EventArgs e)
        {

            activenemybullet.Remove(eb6);
        }

        
    }
}
