/*
 * Mouse buttons as bit flags, so several can be combined with bitwise OR.
 */
using System;

namespace LytroCompatibleViewer
{
    [Flags]
    public enum MouseButtons
    {
        None = 0,
        Left = 1,
        Middle = 2,
        Right = 4,
        XButton1 = 8,
        XButton2 = 16
    }
}
