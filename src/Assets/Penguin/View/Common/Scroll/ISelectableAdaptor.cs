/*
 * Extends IAdaptor with selection state: an order number, a mark flag and a selectable flag, each
 * read through a property and written through a setter.
 */
namespace Penguin.View.Common.Scroll
{
    public interface ISelectableAdaptor : IAdaptor
    {
        int SelectedOrder { get; }

        bool SelectedMark { get; }

        bool Selectable { get; }

        void SetSelectedMark(bool b);

        void SetSelectedOrder(int order);

        void SetSelectable(bool b);
    }
}
