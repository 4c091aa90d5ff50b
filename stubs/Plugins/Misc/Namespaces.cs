// Stands in for two plug-ins that src/ imports but does not call: TabTale (imported by SettingPopup and
// SpinRewardPopup) and SimpleInput (SimpleInputNamespace, imported by BoxTreeItemView). A namespace
// exists only through a type, so each holds one internal marker class and nothing else.
namespace TabTale
{
    // Marker: makes the namespace exist.
    internal static class NamespaceMarker
    {
    }
}

namespace SimpleInputNamespace
{
    // Marker: makes the namespace exist.
    internal static class NamespaceMarker
    {
    }
}
