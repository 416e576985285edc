using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Weldavo.Core.Singleton;
using Welrafen.MCMU.PP;

namespace Town.Management
{
    /// <summary>
    /// Миры города и уровни в них (ассет Resources/WorldsMapping). Миры идут подряд, в каждом — здания по
    /// LevelsPerBuilding уровней. После последнего мира уровни идут по кругу мирами начиная с LoopStartWorld.
    /// Номер мира по уровню растёт и за пределами списка (номер - Worlds.Count — шаг по кругу).
    /// </summary>
    public class WorldsMapping : SOSingleton<WorldsMapping>
    {
        [Serializable]
        public class World
        {
            public int Index;
            public string SceneName;
            public string ViewPrefab;
            public int BuildingsCount = 1;
            public int LevelsPerBuilding = 10;
            // индекс первого уровня мира при первом прохождении
            public int FirstIndex;

            public int LevelsCount => BuildingsCount * LevelsPerBuilding;
        }

        public List<World> Worlds = new List<World>();
        public int LoopStartWorld;

        private int LoopLength => Mathf.Max(1, Worlds.Count - LoopStartWorld);

        // мир в списке по номеру мира (номера за списком идут по кругу)
        private World WorldByNumber(int worldNumber)
        {
            if (worldNumber < Worlds.Count) return Worlds[Mathf.Max(0, worldNumber)];
            return Worlds[LoopStartWorld + (worldNumber - Worlds.Count) % LoopLength];
        }

        public int GetLoopLength()
        {
            return LoopLength;
        }

        public int GetFirstLevelIndexOfWorld(int worldNumber)
        {
            int first = 0;
            for (int i = 0; i < worldNumber; i++) first += WorldByNumber(i).LevelsCount;
            return first;
        }

        public int GetLastLevelIndexOfWorld(int worldNumber)
        {
            return GetFirstLevelIndexOfWorld(worldNumber) + WorldByNumber(worldNumber).LevelsCount - 1;
        }

        public int GetWorldNumberFromLevelIndex(int levelIndex)
        {
            int number = 0;
            int first = 0;
            while (first + WorldByNumber(number).LevelsCount <= levelIndex)
            {
                first += WorldByNumber(number).LevelsCount;
                number++;
            }
            return number;
        }

        public int GetFirstLevelIndexOfCurrentWorld(int levelIndex)
        {
            return GetFirstLevelIndexOfWorld(GetWorldNumberFromLevelIndex(levelIndex));
        }

        public int GetLastLevelIndexOfCurrentWorld(int levelIndex)
        {
            return GetLastLevelIndexOfWorld(GetWorldNumberFromLevelIndex(levelIndex));
        }

        // последний уровень первого прохождения всех миров
        public int GetLastAvailableLevelIndex()
        {
            return Worlds.Sum(w => w.LevelsCount) - 1;
        }

        public int GetBuldingIndex(int levelIndex, int levelsPerBuilding)
        {
            return (levelIndex - GetFirstLevelIndexOfCurrentWorld(levelIndex)) / levelsPerBuilding;
        }

        // здание текущего мира, к которому относится уровень
        public int GetBuildingIndex(int levelIndex)
        {
            var world = WorldByNumber(GetWorldNumberFromLevelIndex(levelIndex));
            return GetBuldingIndex(levelIndex, world.LevelsPerBuilding);
        }

        public int GetLastLevelIndexInBuilding(int levelIndex)
        {
            var world = WorldByNumber(GetWorldNumberFromLevelIndex(levelIndex));
            int first = GetFirstLevelIndexOfCurrentWorld(levelIndex);
            return first + (GetBuildingIndex(levelIndex) + 1) * world.LevelsPerBuilding - 1;
        }

        public World GetWorld(Match3ProgressState state)
        {
            return state.inWorldLoop
                ? Worlds[LoopStartWorld + state.curLoopWorldIndex % LoopLength]
                : Worlds[Mathf.Clamp(state.curSagaWorldIndex, 0, Worlds.Count - 1)];
        }

        // в круге миров предыдущий - мир круга перед текущим; перед первым миром круга - последний мир списка
        // (и при первом входе в круг, и при новом круге)
        public World GetPreviousWorld(Match3ProgressState state)
        {
            if (state.inWorldLoop)
                return state.curLoopWorldIndex > 0 ? Worlds[LoopStartWorld + (state.curLoopWorldIndex - 1) % LoopLength] : Worlds[Worlds.Count - 1];
            return Worlds[Mathf.Clamp(state.prevWorldIndex, 0, Worlds.Count - 1)];
        }

        private void OnEnable()
        {
            int first = 0;
            foreach (var world in Worlds)
            {
                world.FirstIndex = first;
                first += world.LevelsCount;
            }
        }
    }
}
