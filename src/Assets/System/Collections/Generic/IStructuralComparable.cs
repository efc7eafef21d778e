using System;

namespace System.Collections.Generic
{
    /// <summary>
    /// Being internal and in this namespace, this is a different type from
    /// System.Collections.IStructuralComparable.
    /// </summary>
    internal interface IStructuralComparable
    {
        /// <summary>
        /// Structural comparison used for arrays and tuples.
        /// </summary>
        int CompareTo(Object that, IComparer comparer);
    }
}
