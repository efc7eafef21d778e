namespace System
{
    /// <summary>Represents a tuple.</summary>
    internal interface ITuple
    {
        /// <summary>Gets the number of elements in the tuple.</summary>
        int Size { get; }

        /// <summary>Returns a string that represents the value of this tuple instance.</summary>
        /// <returns>The string representation of this tuple.</returns>
        string ToString();
    }
}
