/// <summary>
/// Uses ManController's movement and behaviour unchanged and adds nothing.
/// </summary>
public class WorkerController : ManController
{
}
