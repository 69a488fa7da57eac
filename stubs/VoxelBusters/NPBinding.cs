// Stand-in for the VoxelBusters Cross Platform Native Plugins (NPBinding): the entry point the game uses
// to reach the cloud key-value store and the game services.
using VoxelBusters.NativePlugins;

public static class NPBinding
{
    private static CloudServices cloudServices;
    private static GameServices gameServices;

    public static CloudServices CloudServices
    {
        get
        {
            if (cloudServices == null) cloudServices = new CloudServices();
            return cloudServices;
        }
    }

    public static GameServices GameServices
    {
        get
        {
            if (gameServices == null) gameServices = new GameServices();
            return gameServices;
        }
    }
}
