/*
 * Bit flags for loader items; Live2D takes the lowest bit, value 1.
 */
using System;

namespace Penguin.Loader
{
    [Flags]
    public enum Tag
    {
        Live2D = 1 << 0
    }
}
