/// <summary>
/// Window tab that hands its controller and content to WindowTab unchanged and adds nothing of its
/// own to Deactivate.
/// </summary>
public class WindowTabScrolling : WindowTab {
    public WindowTabScrolling (WindowController _windowController, WindowTabContent _windowTabContent) : base(_windowController, _windowTabContent) {
    }

    public override void Deactivate () {
        base.Deactivate ();
    }
}
