using System.Collections.Generic;

namespace DORRIVIO.ConfigurationTool.Domain.ValidationRules
{
    /// <summary>
    /// The controller ids and ports a board configuration can use.
    /// </summary>
    public static class ControllerRules
    {
        /// <summary>
        /// Controller ids run from 1 to 4 inclusive, as Controller's ControllerId rule says.
        /// </summary>
        public static IEnumerable<int> ControllerIdsAllowed
        {
            get
            {
                List<int> idsAllowed = new List<int>();
                for (int i = 1; i < 5; i++)
                {
                    idsAllowed.Add(i);
                }

                return idsAllowed;
            }
        }

        /// <summary>
        /// A controller is wired to one of the ports COM1 to COM4.
        /// </summary>
        public static IEnumerable<string> PortsAllowed
        {
            get
            {
                List<string> portsAllowed = new List<string>();
                for (int i = 1; i < 5; i++)
                {
                    portsAllowed.Add("COM" + i);
                }

                return portsAllowed;
            }
        }
    }
}
