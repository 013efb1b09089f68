// Stand-in for the VRTK toolkit's namespaces (VR toolkit, not available here): the game imports them and uses nothing.
namespace VRTK
{
    public static class VRTK_Namespace { }
}

namespace VRTK.UnityEventHelper
{
    public static class VRTK_UnityEventHelper_Namespace { }
}
