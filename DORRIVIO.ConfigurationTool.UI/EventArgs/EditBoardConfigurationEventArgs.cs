/*
 * Carries one board configuration to the handlers of an event. It is set once in the constructor
 * and is read-only afterwards.
 */
using DORRIVIO.ConfigurationTool.Domain.Entities;

namespace DORRIVIO.ConfigurationTool.UI.EventArgs
{
    public class EditBoardConfigurationEventArgs : System.EventArgs
    {
        public EditBoardConfigurationEventArgs(BoardConfiguration configuration)
        {
            BoardConfiguration = configuration;
        }

        public BoardConfiguration BoardConfiguration { get; private set; }
    }
}
