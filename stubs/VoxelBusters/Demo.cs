// Stand-in for the VoxelBusters Cross Platform Native Plugins: the types named by the plug-in's two demo
// scripts kept in src/VoxelBusters/NativePlugins/Demo (base class of a disabled feature's demo, the
// address-book contact, the utility scroll view). The demos declare only fields, so these are empty.
namespace VoxelBusters.NativePlugins
{
    public class AddressBookContact
    {
    }
}

namespace VoxelBusters.NativePlugins.Demo
{
    public class NPDisabledFeatureDemo
    {
    }
}

namespace VoxelBusters.Utility
{
    public class GUIScrollView
    {
    }
}
