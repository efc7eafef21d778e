// Stands in for Jigbox.NovelKit.IAdvResourceLoader: gives the engine the scenario's loaded assets.
using System;

namespace Jigbox.NovelKit
{
    public interface IAdvResourceLoader
    {
        T Load<T>(string assetName, Func<T> fallback = null) where T : class;
    }
}
