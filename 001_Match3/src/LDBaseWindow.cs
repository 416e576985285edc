/*
 * Base for editor windows: Init stores the owning controller and starts the window hidden, Open
 * shows it and ignores the model, and CanBeClosed, true by default, lets subclasses block the
 * controller's CloseWindow.
 */
using UnityEngine;
using UnityEngine.UI;

public class LDBaseWindow : MonoBehaviour
{
    protected LDWindowsController controller;
    [SerializeField]
    private LDWindowType windowType;

    public LDWindowType WindowType
    {
        get { return windowType; }
    }

    public virtual void Init(LDWindowsController controller)
    {
        this.controller = controller;
        gameObject.SetActive(false);
    }

    public virtual void Open(LDBaseWindowModel model)
    {
        gameObject.SetActive(true);
    }

    public virtual bool CanBeClosed
    {
        get { return true; }
    }
}
