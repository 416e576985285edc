using System;
using UnityEngine;
using UnityEngine.UI;

public class LDBaseLeveledModifyersPanel : LDBasePanel
{
    [SerializeField] protected Toggle level1Toggle;
    [SerializeField] protected Toggle level2Toggle;
    [SerializeField] protected Toggle level3Toggle;
    [SerializeField] protected Toggle level4Toggle;
    [SerializeField] protected Toggle level5Toggle;
    [SerializeField] protected Toggle level6Toggle;
    [SerializeField] protected Toggle level7Toggle;

    public override void Init(LDMain main)
    {
        base.Init(main);

        ListenLevel(level1Toggle, SetLevel1);
        ListenLevel(level2Toggle, SetLevel2);
        ListenLevel(level3Toggle, SetLevel3);
        ListenLevel(level4Toggle, SetLevel4);
        ListenLevel(level5Toggle, SetLevel5);
        ListenLevel(level6Toggle, SetLevel6);
        ListenLevel(level7Toggle, SetLevel7);
    }

    private void ListenLevel(Toggle toggle, Action setLevel)
    {
        if (toggle != null)
        {
            toggle.onValueChanged.AddListener(enabled =>
            {
                if (enabled)
                {
                    setLevel();
                }
            });
        }
    }

    public virtual void Open(object param)
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    [UICallback] public virtual void SetLevel1() { }
    [UICallback] public virtual void SetLevel2() { }
    [UICallback] public virtual void SetLevel3() { }
    [UICallback] public virtual void SetLevel4() { }
    [UICallback] public virtual void SetLevel5() { }
    [UICallback] public virtual void SetLevel6() { }
    [UICallback] public virtual void SetLevel7() { }
    [UICallback] public virtual void SetLevel8() { }
    [UICallback] public virtual void SetLevel9() { }
    [UICallback] public virtual void SetLevel10() { }
}
