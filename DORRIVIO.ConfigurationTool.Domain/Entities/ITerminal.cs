namespace DORRIVIO.ConfigurationTool.Domain.Entities
{
    /// <summary>
    /// A terminal of a controller: the ids that TerminalRules checks.
    /// </summary>
    public interface ITerminal
    {
        int TerminalId { get; }

        int WiredId { get; }
    }
}
