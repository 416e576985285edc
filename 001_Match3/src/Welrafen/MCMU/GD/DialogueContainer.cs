/*
 * Groups dialogue templates under an id with index, world and level numbers. Clone builds a new
 * container around a new list that holds the same template objects. Either list can then be
 * changed without touching the other, but the templates themselves are shared.
 */
using System.Collections.Generic;

namespace Welrafen.MCMU.GD
{
    public class DialogueContainer: System.ICloneable
    {
        public readonly string Id;
        public readonly int Index;
        public readonly int WorldIndex;
        public readonly int AfterLevelComplete;
        public readonly List<IDialogueTemplate> List;

        public DialogueContainer(string id, int index, int worldIndex, int afterLevelComplete,List<IDialogueTemplate> list)
        {
            Id = id;
            Index = index;
            WorldIndex = worldIndex;
            AfterLevelComplete = afterLevelComplete;
            List = list;
        }

        public object Clone()
        {
            return new DialogueContainer(Id,Index,WorldIndex,AfterLevelComplete,new List<IDialogueTemplate>(List));
        }
    }
}
