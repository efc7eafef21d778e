/*
 * Exposes one callback per ObserveType, each taking a nullable bool, so null is a third possible
 * value.
 */
using System;
using System.Collections.Generic;

namespace Penguin.View.Common
{
    public interface IObservable
    {
        Dictionary<ObserveType, Action<bool?>> OnNotified { get;}
    }
}
