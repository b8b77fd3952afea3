namespace SpaceShoot
{
	public partial class ship : System.Windows.Controls.UserControl
	{
		public ship()
		{
			// Required to initialize variables
			InitializeComponent();
			this.Loaded += new System.Windows.RoutedEventHandler(ship_Loaded);
		}

        /// <summary>
        /// Starts the side-light storyboards on load rather than in the constructor, so they run
        /// once the ship appears.
        /// </summary>
        void ship_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
			sbel.Begin();     //starting animation
			sber.Begin();     //starting animation
		}
	}
}
