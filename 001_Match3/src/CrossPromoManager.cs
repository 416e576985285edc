/*
 * Decides whether the cross-promotion is currently active. The settings are read once, in the
 * constructor, from game data: an enabled flag, a minimum level index, and a begin and end date.
 * IsActive then combines these with the current language, the player's level and today's date.
 * When the feature is disabled, Initialize stops early and the other settings keep their defaults,
 * but IsActive returns false before it reads them.
 */
using System;
using Welrafen.MCMU.GD;
using UnityEngine;

public class CrossPromoManager
{
    private readonly GameSession _gameSession;
    
    private DateTime _beginTime;
    private DateTime _endTime;
    private bool _enabled;
    private int _fromLevelIndex;

    public CrossPromoManager(GameSession gameSession)
    {
        _gameSession = gameSession;
        Initialize(_gameSession.GameData);
    }
    
    private void Initialize(GameData gameData)
    {
        _enabled = CommonUtils.GetBool(gameData.GetCrossPromoSetting(CrossPromoSettingsId.Enabled));

        if (!_enabled)
        {
            return;
        }
        
        _fromLevelIndex = CommonUtils.GetInt(gameData.GetCrossPromoSetting(CrossPromoSettingsId.FromLevelIndex));
        
        // Dates that cannot be parsed fall back to default(DateTime). A fallback end date makes
        // the date window empty, so the promo stays inactive.
        _beginTime = CustomExtensions.ToDateTime(gameData.GetCrossPromoSetting(CrossPromoSettingsId.BeginDate), default(DateTime));
        _endTime = CustomExtensions.ToDateTime(gameData.GetCrossPromoSetting(CrossPromoSettingsId.EndDate), default(DateTime));
    }

    public bool IsActive()
    {
        return IsActive(_gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex);
    }
    
    /// <summary>
    /// The checks run in order and the first failing one returns false: the enabled flag, then the
    /// ZH, JA and KO languages, then the level threshold, then the date window.
    /// </summary>
    public bool IsActive(int currentLevelIndex)
    {
        if (!_enabled)
        {
            return false;
        }
        
        //OID-258::CnP::Request: Disable Cross Promo for Zh, Ja and Ko languages

        var lang = Welrafen.MCMU.Managers.LocaleManager.LocaleManager.Instance.CurrentLanguage;
        if (lang == Language.ZH || lang == Language.JA || lang == Language.KO)
        {
            return false;
        }

        // The threshold is inclusive. With _fromLevelIndex = 10, level 9 is rejected and level 10
        // passes.
        if (currentLevelIndex < _fromLevelIndex)
        {
            return false;
        }

        // Both ends of the window are inclusive. A begin date equal to today counts as active, and
        // so does an end date equal to today.
        DateTime currentTime = Utils.TimeMachine.Today();

        bool isMoreThanBegin = currentTime >= _beginTime;
        bool isLessThanEnd = currentTime <= _endTime;

        bool active = isMoreThanBegin && isLessThanEnd;

        return active;
    }
}
