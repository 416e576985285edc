using System.Collections.Generic;
using System.Reflection;
using MEC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Weldavo.Core;
using Weldavo.Core.ComponentProxy;
using Weldavo.Core.ComponentProxy.Common.Buttons;
using Weldavo.Core.ComponentProxy.Common.Text;
using Weldavo.Helpers;
using Weldavo.Sequencer.Abstract;
using Xunit;

public class WeldavoTests : EngineTest
{
    private class Target : MonoBehaviour { }

    [Fact]
    public void SequenceWaitsItsDelayThenScalesOverTheLerpTime()
    {
        var target = new GameObject("target").AddComponent<Target>();
        var done = false;
        var group = new Group()
            .Add(new Delay(0.5f))
            .Add(new LerpScaleAnimation<Target>(() => target, () => Vector3.one, () => Vector3.one * 3f, 1f, null, t => done = true)
                .SetEasing(CustomTweensHelper.Easing.Normal));

        Timing.RunCoroutine(group.GetInterpreter().Interpretate());

        EngineLoop.RunFor(0.4f);
        Assert.Equal(Vector3.one, target.transform.localScale);
        EngineLoop.RunFor(0.6f);
        Assert.InRange(target.transform.localScale.x, 1.8f, 2.2f);
        EngineLoop.RunFor(1f);
        Assert.True(done);
        Assert.Equal(Vector3.one * 3f, target.transform.localScale);

        // an empty step is passed over; a parallel group nested in the sequence holds it until its own steps end
        done = false;
        var parallel = new Group { PlayLike = AbstractEventBase.PlayEventType.Parallel }.Add(new Delay(0.5f) { PlayLike = AbstractEventBase.PlayEventType.Parallel });
        Timing.RunCoroutine(new Group().Add(new Empty()).Add(new Group(parallel))
            .Add(new LerpScaleAnimation<Target>(() => target, () => Vector3.one, () => Vector3.one * 3f, 1f, null, t => done = true)).GetInterpreter().Interpretate());
        EngineLoop.RunFor(0.4f);
        Assert.Equal(Vector3.one * 3f, target.transform.localScale);
        EngineLoop.RunFor(1.6f);
        Assert.True(done);

        // a flight to a far point passes about halfway at half time, off the straight line by at most a quarter of the way
        Timing.RunCoroutine(new TransformFlyAnimation<Target>(() => target, () => Vector3.zero, () => new Vector3(100, 0, 0), 1f, null, null).GetInterpreter().Interpretate());
        EngineLoop.RunFor(0.5f);
        Assert.InRange(target.transform.position.x, 30f, 70f);
    }

    [Fact]
    public void PoolGivesBackTheObjectItTookBack()
    {
        var prefab = new GameObject("prefab");
        var first = SimplePool.Spawn(prefab);
        SimplePool.Despawn(first);

        Assert.False(first.activeSelf);
        var second = SimplePool.Spawn(prefab);
        Assert.Same(first, second);
        Assert.True(second.activeSelf);
        Assert.NotSame(second, SimplePool.Spawn(prefab));
    }

    [Fact]
    public void TextComponentWritesThroughToTheTextMeshOfItsChild()
    {
        var root = new GameObject("label");
        var text = root.AddComponent<TextComponent>();
        var child = new GameObject("tmp");
        child.transform.SetParent(root.transform);
        var tmp = child.AddComponent<TextMeshProUGUI>();
        child.AddComponent<TextMeshProAdapter>();
        text.OnValidate();

        text.text = "42 lives";

        Assert.Equal("42 lives", tmp.text);
        Assert.Equal("42 lives", text.text);
    }

    [Fact]
    public void ButtonProxiesMadeFromOnePrefabShowEachTheirOwnCaptionAndRaiseOnlyTheirOwnClick()
    {
        var prefab = new GameObject("button");
        prefab.AddComponent<Button>();
        var caption = new GameObject("caption");
        caption.transform.SetParent(prefab.transform);
        caption.AddComponent<TextMeshProUGUI>();
        caption.AddComponent<TextMeshProAdapter>();
        prefab.AddComponent<ButtonComponent>();
        var clicks = new List<string>();
        ButtonComponentProxy Proxy(string name)
        {
            var holder = new GameObject(name);
            holder.SetActive(false);
            var proxy = holder.AddComponent<ButtonComponentProxy>();
            typeof(ComponentProxyManual<ButtonComponent>).GetField("_prefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(proxy, prefab);
            holder.SetActive(true);
            proxy.OnClick.AddListener(() => clicks.Add(name));
            return proxy;
        }
        var (buy, cancel) = (Proxy("buy"), Proxy("cancel"));

        buy.text = "Buy";
        buy.Component.GetButton().onClick.Invoke();

        Assert.Equal("Buy", buy.text);
        Assert.Equal("", cancel.text);
        Assert.Equal("", prefab.GetComponent<ButtonComponent>().text);
        Assert.Equal(new[] { "buy" }, clicks);
    }
}
