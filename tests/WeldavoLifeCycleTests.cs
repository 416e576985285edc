using System.Reflection;
using UnityEngine;
using Weldavo.Core.ComponentProxy;
using Xunit;

public class WeldavoLifeCycleTests : EngineTest
{
    [Fact]
    public void AProxyMakesItsInstanceFromItsPrefabUnderItselfWhenEnabledAndRecreatingThrowsTheOldOneAway()
    {
        var prefab = new GameObject("chest");
        // the scene holds the proxy with its prefab set, and enables it once loaded
        var holder = new GameObject("holder");
        holder.SetActive(false);
        var proxy = holder.AddComponent<TransformComponentProxy>();
        typeof(ComponentProxyManual<Transform>).GetField("_prefab", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(proxy, prefab);
        holder.SetActive(true);

        var first = proxy.Component;
        Assert.Same(holder.transform, first.parent);
        Assert.Equal("chest", first.name);
        Assert.Same(first, proxy.Component);

        proxy.Recreate();
        EngineLoop.Frame();

        Assert.True(first == null);
        Assert.Same(holder.transform, proxy.Component.parent);
        Assert.Equal(1, holder.transform.childCount);
    }
}
