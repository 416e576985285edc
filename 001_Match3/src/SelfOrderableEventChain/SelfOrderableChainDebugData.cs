/*
 * Asset created from the CreateAssetMenu entry that holds a list of chain entries; Fill loads the
 * list from the session's GameData.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Weldavo.Core.Singleton;
using Welrafen.MCMU.GD;
using UnityEngine;

namespace SelfOrderableEventChain
{
    [CreateAssetMenu(menuName = "SYTAREX/Chain/SelfOrderableChain")]
    public class SelfOrderableChainDebugData : SOSingleton<SelfOrderableChainDebugData>
    {
        public List<SelfOrderableEventChainEntry> OrderList = new List<SelfOrderableEventChainEntry>();

        public void Fill(GameSession gameSession)
        {
            // Replaces OrderList entirely rather than merging it with what the asset held.
            OrderList = gameSession.GameData.SelfOrderableEventChainEntries.ToList();
        }

        public void Inject(GameSession gameSession)
        {

        }
    }
}
