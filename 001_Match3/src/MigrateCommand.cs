/*
 * Upgrades saved player progress from one client version to another. Each step runs when the old
 * version is null or its MajorRevision is below that step's threshold, from 28 through 32. A null
 * old version therefore runs every step except the lives migration, which needs a known old
 * version. Steps run in ascending order, then the help state migrates itself and the new version
 * is stored last.
 */
using System;
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.PP;
using Helpers.Log;
using UnityEngine;
using Utils;

public class MigrateCommand : CommandBase
{
    private readonly Version _oldVersion;
    private readonly Version _newVersion;

    public MigrateCommand(Version oldVersion, Version newVersion)
    {
        _oldVersion = oldVersion;
        _newVersion = newVersion;
    }

    public override IEnumerable<RequirementCheck> GetPreconditions(GameData gameData, PlayerProgress playerProgress)
    {
        return new List<RequirementCheck>
        {
            new RequirementCheck(()=> { return RequirementChecks.NewVersionIsHigherThanCurrent(gameData, playerProgress, _oldVersion, _newVersion); },
                RequirementCheckFailureBehavior.Continue)
        };
    }

    public override void Execute(GameSession gameSession)
    {
        // .NET takes MajorRevision from the high 16 bits of the Revision component. For example,
        // an old MajorRevision of 29 skips the 28 and 29 steps and runs 30, 31 and 32.
        if (_oldVersion == null || _oldVersion.MajorRevision < 28)
        {
            gameSession.PlayerProgress.InitPremiumState();
            gameSession.PlayerProgress.TournamentsState.Migrate();
            gameSession.PlayerProgress.NotificationsState.SetShowed(true);
        }

        if (_oldVersion == null || _oldVersion.MajorRevision < 29)
        {
            gameSession.PlayerProgress.InitStoryState();
        }

        if (_oldVersion == null || _oldVersion.MajorRevision < 30)
        {
            // Creates match-3 progress only when it is missing, then copies the top-level
            // currentLevelIndex into it.
            if (gameSession.PlayerProgress.Match3ProgressState == null)
            {
                gameSession.PlayerProgress.InitMatch3ProgressState();
                gameSession.PlayerProgress.SetCurrentLevel(gameSession.PlayerProgress.currentLevelIndex);
            }
            
            ItemState fromState = gameSession.PlayerProgress.Items.GetItemState(Constants.Items.Ruby);
            // Free rubies are added as a normal delta, then FreeCount is zeroed so a repeated run
            // adds nothing.
            if (fromState.FreeCount > 0)
            {
                gameSession.PlayerProgress.Items.SetDelta(Constants.Items.Ruby, fromState.FreeCount, 0, "migration_free_count");
                fromState.FreeCount = 0;
            }

            var transientIds = new ItemType[] { ItemType.trickHummer, ItemType.bombAndCross, ItemType.rainbow, ItemType.rainbowAndBlast };
            foreach (var transientId in transientIds)
            {
                fromState = gameSession.PlayerProgress.Items.GetItemState(transientId.ToString());
                if (fromState.FreeCount > 0)
                {
                    // Each listed type's free count moves to a transient_ item, so 3 free rainbow
                    // become +3 on transient_rainbow. UseTrickCommand spends from this prefix
                    // first.
                    gameSession.PlayerProgress.Items.SetDelta("transient_" + transientId,
                        fromState.FreeCount, 0, "migration_free_count");
                    fromState.FreeCount = 0;
                }
            }
        }

        if (_oldVersion == null || _oldVersion.MajorRevision < 31)
        {
            MigrateStartBoosters(gameSession.GameData, gameSession.PlayerProgress);
        }

        // Unlike the other steps, this one requires a non-null old version, so fresh progress
        // skips it.
        if (_oldVersion != null && _oldVersion.MajorRevision < 32)
        {
            MigrateLivesState(gameSession.PlayerProgress.LivesState);
        }
        
        gameSession.PlayerProgress.Match3HelpState.MigrateIfNeed();

        // Set last so the version is stored only after every step above has run.
        gameSession.PlayerProgress.CurrentClientVersion = _newVersion;
    }

    /// <summary>
    /// Copies the three old lives fields into their new counterparts, then zeroes the old ones.
    /// </summary>
    private void MigrateLivesState(LivesState livesState)
    {
        livesState.Migration_SetExtraValue(livesState.Migration_GetExtraLives());
        livesState.Migration_SetInfinitуTimeEnd(livesState.Migration_GetInfinitуLivesTimeEnd());
        livesState.Migration_SetFullRechargeTimeEnd(livesState.Migration_GetLivesRefillTimeEnd());

        livesState.Migration_SetExtraLives(0);
        livesState.Migration_SetInfinitуLivesTimeEnd(0);
        livesState.Migration_SetLivesRefillTimeEnd(0);
    }

    private void MigrateStartBoosters(GameData gameData, PlayerProgress playerProgress)
    {
        // Skipped unless startBoostersStartAmountAdded is set; clearing it afterwards makes a
        // second run do nothing.
        if (!playerProgress.startBoostersStartAmountAdded)
        {
            return;
        }

        MigrateStartBooster(gameData, playerProgress, StartBoosterType.BombAndCross);
        MigrateStartBooster(gameData, playerProgress, StartBoosterType.Rainbow);
        MigrateStartBooster(gameData, playerProgress, StartBoosterType.RainbowAndBlast);

        playerProgress.startBoostersStartAmountAdded = false;
    }

    private void MigrateStartBooster(
        GameData gameData,
        PlayerProgress playerProgress,
        StartBoosterType booster
    )
    {
        StartBoosterTemplate boosterTemplate = gameData.GetBoosterTemplate(booster);
        // A booster whose required level is reached and that is not yet in the state is added to
        // it. Otherwise, including when it is already present, its start amount is subtracted; for
        // example, a StartAmount of 3 gives a -3 delta.
        if (playerProgress.Match3ProgressState.currentLevelIndex >= boosterTemplate.RequiresLevel &&
            !playerProgress.StartBoostersState.Contains(booster))
        {
            Debug.Log(LogHelper.Colorize($"Already added start booster {booster}", Color.green));
            playerProgress.StartBoostersState.Add(booster);
        }
        else
        {
            Debug.Log(LogHelper.Colorize($"remove start booster {booster}", Color.green));
            playerProgress.Items.SetDelta(boosterTemplate.ItemId, -boosterTemplate.StartAmount, 0, "migration_boosters");
        }
    }

    public override string Serialize()
    {
        return $"CommandName: {this.GetType()} , OldVersion: {this._oldVersion}, NewVersion {this._newVersion}";
    }

    protected override Dictionary<string, object> DoSerializeForCustomEvent()
    {
        var customParameters = new Dictionary<string, object>();
        // The old version may be null, so the null-conditional gives a null analytics value
        // instead of throwing.
        customParameters.Add("OldVersion", _oldVersion?.ToString());
        customParameters.Add("NewVersion", _newVersion.ToString());
        return customParameters;
    }
}
