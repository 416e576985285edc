/*
 * Debug component that appends entries to the session's event chain from a list of ids set on the
 * object. Initialize first applies Behaviour, where only Override changes anything, by clearing
 * the chain. It then converts each id in Chain through Get and adds the results in list order. Get
 * builds an entry for just the two air balloon ids and throws ArgumentOutOfRangeException for
 * every other id.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Singleton;
using SelfOrderableEventChain.Entries;
using UnityEngine;

namespace SelfOrderableEventChain
{
    public class SelfOrderableChainDebug : SingleScript<SelfOrderableChainDebug>
    {
        public enum ChainDebugBehaviour
        {
            None,
            Add,
            Override
        }
        
        public ChainDebugBehaviour Behaviour = ChainDebugBehaviour.None;
        
        /// <summary>
        /// Ids are added in this order, and each must be one that Get can build.
        /// </summary>
        public List<ChainEntryId> Chain = new List<ChainEntryId>();

        private void Awake()
        {
            InitInstance();
        }

        private void OnDisable()
        {
            Deinit();
        }

        /// <summary>
        /// Uses gameSession.EventChainManager. With Add, or with None, the debug entries go after
        /// the entries already in the chain.
        /// </summary>
        public void Initialize(GameSession gameSession)
        {
            switch (Behaviour)
            {
                case ChainDebugBehaviour.None:
                    break;
                case ChainDebugBehaviour.Add:
                    break;
                case ChainDebugBehaviour.Override:
                    gameSession.EventChainManager.Clear();
                    break;
                default:
                    // Reached only for a value cast to the enum outside its three members.
                    throw new ArgumentOutOfRangeException();
            }
            
            foreach (var entryId in Chain)
            {
                // An exception from Get propagates out of Initialize, so ids after it are not
                // added, while those added before it stay in the chain.
                var entry = Get(entryId);
                if(entry == null) continue;
                gameSession.EventChainManager.EventsChain.Add(entry);
            }
        }
        
        private ChainEntryBase Get(ChainEntryId chainEntryId)
        {
            switch (chainEntryId)
            {
                // Listed ids break out of the switch and reach the throw below, so only the two
                // air balloon cases return an entry. Ids not listed at all throw in default.
                case ChainEntryId.world_PREVIOUS: break;
                    case ChainEntryId.comics_INITIAL: break;
                    case ChainEntryId.comics_CURRENT: break;
                    case ChainEntryId.dialogue_PREVIOUS_WORLD: break;
                    case ChainEntryId.dialogue_CURRENT_WORLD: break;
                    case ChainEntryId.dialogue_INITIAL: break;
                    case ChainEntryId.effect_OPEN_BUILDING_CURRENT_WORLD: break;
                    case ChainEntryId.effect_OPEN_BUILDING_PREVIOUS_WORLD: break;
                    case ChainEntryId.offer_CONVERTING: break;
                    case ChainEntryId.popup_FREE_BOOSTERS: break;
                    case ChainEntryId.popup_RATE_APP: break;
                    case ChainEntryId.popup_START_LEVEL_CHEST_REWARD_PREVIOUS_WORLD: break;
                    case ChainEntryId.popup_START_LEVEL_CHEST_REWARD: break;
                    case ChainEntryId.popup_START_LEVEL: break;
                    case ChainEntryId.popup_WELCOME: break;
                    case ChainEntryId.popup_WELCOME_INITIAL: break;
                    case ChainEntryId.popup_WELCOME_PREVIOUS: break;
                    case ChainEntryId.tutorial_FORTUNE_WHEEL: break;
                    case ChainEntryId.tutorial_START_LEVEL: break;
                    case ChainEntryId.tutorial_Tournament: break;
                    case ChainEntryId.world_CURRENT: break;
                    case ChainEntryId.popup_TOURNAMENT_INITIAL_REWARD: break;
                    case ChainEntryId.popup_TOURNAMENT_RESULT_REWARD: break;
                    case ChainEntryId.popup_AIRBALLOON_TUTORIAL: return new AirBalloonTutorial();
                    case ChainEntryId.popup_AIRBALLOON_REWARD: break;
                    case ChainEntryId.popup_AIRBALLOON_TUTORIAL_FINAL: return new AirBalloonTutorialFinal();
                    default:
                        throw new ArgumentOutOfRangeException("chainEntryId", chainEntryId, null);
            }
            throw new ArgumentOutOfRangeException("chainEntryId", chainEntryId, null);
        }
    }
}
