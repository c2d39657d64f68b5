using System.Collections.Generic;

namespace Autodesk.UiaSupport
{
    /// <summary>
    ///     Support to check which key was pressed together during down / up event
    /// </summary>
    [UIAAttribute]
    public sealed class UIAKeyDown : System.IDisposable
    {
        public static bool IsFlagOn(VirtualKeyShort key)
        {
            return _KeysDown.Contains(key);
        }
        /// <summary>
        /// Meant for a using block: the key counts as down from construction until Dispose. The
        /// static set holds one entry per key, so if two instances share a key, the first Dispose
        /// clears it for both.
        /// </summary>
        public UIAKeyDown(VirtualKeyShort key)
        {
            _KeyDown = key;
            _KeysDown.Add(key);
        }

        public void Dispose()
        {
            _KeysDown.Remove(_KeyDown);
        }

        private VirtualKeyShort _KeyDown;
        static HashSet<VirtualKeyShort> _KeysDown = new HashSet<VirtualKeyShort>();
    }
}
