/// <summary>
/// What a man is doing. The value is kept as an int in SceneObjectState.actionState, which also
/// takes ManController.ActionState values and drives the animator, so each state shares its number
/// with the ManController state it looks like: standing, one of the four walking directions, or
/// working at a machine.
/// </summary>
public class ActionStateMachine
{
    public enum ActionState
    {
        None = (int)ManController.ActionState.Stop,                 // стоит
        Walk2Spot = (int)ManController.ActionState.DownLeft,        // идет к станку
        Walk2Workshop = (int)ManController.ActionState.DownRight,   // идет в цех
        WalkFromWorkshop = (int)ManController.ActionState.UpLeft,   // уходит из цеха
        WalkRandom = (int)ManController.ActionState.UpRight,        // бродит
        StationWork = (int)ManController.ActionState.Work           // работает на станке
    }
}
