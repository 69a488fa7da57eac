/*
 * Base for the content of a window tab. Init stores the owning window and the tab's content; the
 * Start, message and preloader hooks do nothing here, so subclasses override only what they need.
 */
using UnityEngine;

public abstract class WindowContentController : MonoBehaviour
{
    public WindowController windowController;

    protected WindowTabContent windowTabContent;
    public WindowTabContent WindowTabContent { get { return windowTabContent; } }

    public bool downloadedContentInited;

    public virtual void Init(WindowController _windowController, WindowTabContent _windowTabContent)
    {
        windowController = _windowController;
        windowTabContent = _windowTabContent;
    }

    protected virtual void Start()
    {

    }

    public virtual void ShowMessage(string _message, bool _hidePreloader = true)
    {

    }

    public virtual void ShowPreloader(string _message)
    {

    }

    public virtual void HidePreloader()
    {

    }
}
