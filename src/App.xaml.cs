/*
 * Application object that, once Startup is raised, makes a new Page its root visual.
 */
using System.Windows;

namespace SpaceShoot
{
    public class App : Application
    {
        public App()
        {
            this.Startup += new StartupEventHandler(Application_Startup);
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new Page();
        }
    }
}
