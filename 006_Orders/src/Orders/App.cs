using System.Windows;
using FensaRex.TestComplete.AgAgent.Core;

namespace Orders
{
    /// <summary>
    /// The application's entry: on Startup it loads the testing tool's agent, so the tool finds it
    /// in this application, and then shows the order list.
    /// </summary>
    public class App : Application
    {
        public App()
        {
            this.Startup += this.Application_Startup;
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            AgAgentLoader.LoadAgent();
            this.RootVisual = new MainPage();
        }
    }
}
