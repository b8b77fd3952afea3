namespace SpaceShoot
{
	public partial class enemybullet : System.Windows.Controls.UserControl
	{
		/// <summary>
		/// Has no behaviour of its own; the shape comes from its XAML.
		/// </summary>
		public enemybullet()
		{
			// Required to initialize variables
			InitializeComponent();
		}
	}
}
