// Stands in for Jigbox.Components.ITabbedPaneContents: what a TabbedPane tells when its active tab changes.
namespace Jigbox.Components
{
    public interface ITabbedPaneContents
    {
        void TabChanged(TabbedPane tabbedPane, BasicToggle activeTab, int activeTabIndex);
    }
}
