using System.Collections.Generic;
using Welrafen.MCMU.GD;

// стартовые бустеры, уже выданные игроку
public class StartBoostersState
{
    public List<StartBoosterType> Boosters = new List<StartBoosterType>();

    public bool Contains(StartBoosterType booster)
    {
        return Boosters.Contains(booster);
    }

    public void Add(StartBoosterType booster)
    {
        if (!Boosters.Contains(booster))
            Boosters.Add(booster);
    }
}
