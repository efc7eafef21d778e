using System;

namespace System.Collections.Generic
{
    /// <summary>
    /// Being internal and in this namespace, this is a different type from
    /// System.Collections.IStructuralEquatable, so the two are not interchangeable.
    /// </summary>
    internal interface IStructuralEquatable
    {
        /// <summary>
        /// Structural equality used for arrays and tuples.
        /// </summary>
        bool Equals(Object that, IEqualityComparer comparer);

        /// <summary>
        /// Structural hashcode used for arrays and tuples.
        /// </summary>
        int GetHashCode(IEqualityComparer comparer);
    }
}
