/*
 * Three boolean flags, each false by default, passed along to tree queries.
 */
namespace FensaRex.TestComplete.AgAgent.Core
{
    public class AgOptions
    {
        public bool includeAllControls = false;
        public bool allowCorrectHitTest_GetObjectFromPoint = false;
        public bool allowCorrectHitTest_CheckPointAccessible = false;
    }
}
