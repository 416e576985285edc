using System;
using UnityEngine;

/// <summary>Starts each test on a fresh engine loop.</summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest() => EngineLoop.Reset();

    public void Dispose() => EngineLoop.Reset();
}
