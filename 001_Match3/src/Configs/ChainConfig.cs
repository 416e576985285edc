/*
 * Holds an inspector-edited list of chain entries, each with three loader flags. One shared static
 * toggle decides whether the inspector shows those flags, and Parse takes nothing from game data.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using Events.UIEvents;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Configs
{
    [CreateAssetMenu(menuName = "SYTAREX/Config/Chain", fileName = "ChainConfig")]
    public class ChainConfig : ConfigBase
    {
        /// <summary>
        /// Static, so one toggle governs every ChainElement in every ChainConfig asset. Unity does
        /// not serialize static fields, so the toggle is not saved with the asset.
        /// </summary>
        [ShowInInspector]
        private static bool _showAll;
        
        /// <summary>
        /// Empty, so the game data that ClientConfig.Parse forwards here changes nothing.
        /// </summary>
        public override void Parse(GameData gameData)
        {
        }

        /// <summary>
        /// The page size of 9000 keeps long entry lists on a single inspector page.
        /// </summary>
        [ListDrawerSettings(NumberOfItemsPerPage = 9000)]
        public List<ChainElement> Entries = new List<ChainElement>();

        [System.Serializable]
        public class ChainElement
        {
            public SelfOrderableEventChain.ChainEntryId Entry;
            [ShowIf("ShowAll", true)]
            public bool HideLoader = true;
            [ShowIf("ShowAll", true)]
            public bool PostLoader;
            [ShowIf("ShowAll", true)]
            public bool HideLoaderOnComplete;

            bool ShowAll => _showAll;
        }
    }
}
