/*
 * Lets callers ask whether a licence key is available, whatever mechanism checks it.
 */
namespace DORRIVIO.ConfigurationTool.Infrastructure.Key
{
    public interface IKey
    {
        bool IsKeyPresent { get; }
    }
}
