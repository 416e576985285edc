/*
 * Base for editor panels that stores the LDMain passed to Init.
 */
using UnityEngine;

public class LDBasePanel : MonoBehaviour
{
    protected LDMain main;
    public virtual void Init(LDMain main)
    {
        this.main = main;
    }

}
