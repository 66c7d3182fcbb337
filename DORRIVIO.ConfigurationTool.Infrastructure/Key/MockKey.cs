/*
 * Stub IKey that always reports a key present. Its Init and CheckKey do nothing.
 */
namespace DORRIVIO.ConfigurationTool.Infrastructure.Key
{
    public class MockKey : IKey
    {
        public bool IsKeyPresent
        {
            get { return true; }
        }

        public void Init()
        {
            
        }

        public void CheckKey()
        {
            
        }
    }
}
