/*
 * Registers one shared AgAgent with the page script bridge, under a name made by putting the
 * version number into the format string. Constructing the control and calling LoadAgent both do
 * this, and the lock with its null check turns any later call into a no-op.
 */
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;

namespace FensaRex.TestComplete.AgAgent.Core
{
    [ScriptableType]
    public class AgAgentLoader : Control
    {
        private static AgAgent agent = null;
        private const int version = 14;
        private const string agAgentScriptName = "tcAgAgent{0}";
        static private object sync = new object();

        static void DoLoadAgent()
        {
            lock (sync) 
            { 
                if (agent == null)
                {
                    agent = new AgAgent();
                    HtmlPage.RegisterScriptableObject(string.Format(agAgentScriptName,version), agent);
                }
            }
        }

        public AgAgentLoader()
        {
            DoLoadAgent();
        }

        public static void LoadAgent()
        {
            DoLoadAgent();
        }
    }
}
