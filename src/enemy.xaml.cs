namespace SpaceShoot
{
	public partial class enemy : System.Windows.Controls.UserControl
	{
		public enemy()
		{
			// Required to initialize variables
			InitializeComponent();
		}
	}
}
