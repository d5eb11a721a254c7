// Stand-in for UnityEngine.KeyCode: the keys Input is asked about.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319
    }
}
