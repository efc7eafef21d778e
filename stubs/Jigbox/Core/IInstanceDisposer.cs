// Stands in for Jigbox.IInstanceDisposer<T>: takes back the instances a component no longer needs.
namespace Jigbox
{
    public interface IInstanceDisposer<T>
    {
        void Dispose(T target);
    }
}
