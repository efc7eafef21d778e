// Stands in for Jigbox.IInstanceProvider<T>: makes the instances (e.g. list cells) a component asks for.
namespace Jigbox
{
    public interface IInstanceProvider<T>
    {
        T Generate();
    }
}
