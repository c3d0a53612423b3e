/*
 * A ScriptableObject asset holding one string field, data, empty by default.
 */
namespace Norsaza.Utils
{
    public class SettingsData : UnityEngine.ScriptableObject
    {

        [UnityEngine.Space()]
        public string data = "";
    }
}
