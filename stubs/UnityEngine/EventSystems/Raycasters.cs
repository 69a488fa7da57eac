// Stand-in for Unity's UI system (UnityEngine.EventSystems): the raycasters that find what a
// pointer is over. Nothing is cast here; they are only components to add.
namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
    }

    public class PhysicsRaycaster : BaseRaycaster
    {
    }

    public class Physics2DRaycaster : PhysicsRaycaster
    {
    }
}
