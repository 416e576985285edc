/*
 * Game data template for tournaments. It stores a single string field named entry, and both of its
 * validation steps do nothing. TOGDContainerEntry is a separate holder for an array of tournament
 * config templates.
 */
using System;
using Welrafen.MCMU.GD;
using UnityEngine;

namespace LoadableContent.TournamentsGD
{
    [Serializable]
    public class TOGDContainer : GameDataTemplateBase
    {
        public string entry;

        public override void ValidateSelf()
        {
        }

        public override void ValidateReferences(GameData gameData)
        {
        }
    }

    public class TOGDContainerEntry
    {
        public TournamentConfig[] TournamentsConfigsTemplates;
    }
}
