/*
 * Keeps the registered flowerbeds and builds one combined process for them. For each flowerbed
 * that is ready, it schedules spawns of the bed's colour onto up to three randomly chosen plain
 * colour chips. A target must be a different colour from the bed, not already claimed by an
 * earlier bed in the same call, not frozen or hit-protected, and not a colour that any
 * remove-colour task counts. Each bed that is served plays a sound and is reset. The method
 * returns null when nothing was scheduled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Weldavo.Core.Extensions;
using Utils;

namespace Match3
{
    [Serializable]
    public class FlowerbedManager
    {
        /// <summary>
        /// Upper limit per bed. A bed gets fewer targets when candidates run out.
        /// </summary>
        private const int ChipsToSpawnCount = 3;

        private List<ChipModelFlowerbed> flowerbeds;

        public FlowerbedManager()
        {
            flowerbeds = new List<ChipModelFlowerbed>();
        }

        public bool HaveFlowerbeds()
        {
            return flowerbeds.Count > 0;
        }

        public LogicProcessBase GetSpawnProcess()
        {
            List<ChipModelFlowerbed> flterBeds = flowerbeds.Where(a => a.IsReadyToSpawn).ToList();
            
            if (flterBeds.Count == 0)
            {
                return null;
            }
            
            EmptyProcess processToReturn = new EmptyProcess();
            
            List<Chip> usedChips = new List<Chip>();
            
            foreach (ChipModelFlowerbed curBed in flterBeds)
            {
                List<Chip> suitableChips = M3Core.Instance.Grid.GetChipsByFunc(chip =>
                {
                    // The exact type comparison rejects chips whose top model is a subclass of
                    // ChipModelColor.
                    bool normal = chip.TopModel != null &&
                        chip.TopModel.GetType() == typeof(ChipModelColor) &&
                        ((ChipModelColor) chip.TopModel).Color != curBed.Color &&
                        !usedChips.Contains(chip) &&
                        !chip.States.Freezed.Exists() &&
                        !chip.States.ProtectedFromHit.Exists();

                    if (normal)
                    {
                        ChipColor color = ((ChipModelColor) chip.TopModel).Color;

                        // A chip is dropped when its colour matches the colour of any
                        // remove-colour task in the level.
                        if (M3Core.Instance.LevelTasksProgress.GetTasks().Any(task =>
                            task is LevelTaskProgress_RemoveColorPiece &&
                            ((LevelTaskProgress_RemoveColorPiece) task).Color == color))
                        {
                            normal = false;
                        }
                    }
                    
                    return normal;
                });
            
                suitableChips.Shuffle(M3Core.Instance.Random);
                
                // The loop breaks here rather than continuing. Once a bed finds no candidates, it
                // and every later ready bed are neither served nor reset in this call.
                if (suitableChips.Count == 0)
                {
                    break;
                }

                Cell bedCell = M3Core.Instance.Grid.GetCell(curBed.rootChip.Pos.X, curBed.rootChip.Pos.Y);
                
                // For example, with two candidates left, the bed gets two spawn processes and both
                // chips are marked used for the following beds.
                for (int i = 0; i < ChipsToSpawnCount && suitableChips.Count > 0; i++)
                {
                    Chip target = suitableChips[0];
                    suitableChips.RemoveAt(0);
                    usedChips.Add(target);
                    
                    Cell targetCell = M3Core.Instance.Grid.GetCell(target.Pos.X, target.Pos.Y);
                    
                    // Spawns from all beds are chained one after another under a single empty
                    // parent, in the order they were added.
                    processToReturn.AddSuccessiveProcess(new SpawnFlowerbedChip_LogicProcess(bedCell, targetCell, curBed.Color));
                }
                
                M3Core.Instance.GameSounds.PlaySound(AudioClipName.box_fly_out);
                curBed.Reset();
            }
            
            // This is reached when the very first ready bed found no candidates.
            if (!processToReturn.HasSuccessiveProcesses())
            {
                return null;
            }

            return processToReturn;
        }

        public void AddFlowerbed(ChipModelFlowerbed flowerbed)
        {
            if (flowerbeds.Contains(flowerbed))
            {
                return;
            }
            
            flowerbeds.Add(flowerbed);
        }

        public void RemoveFlowerbed(ChipModelFlowerbed flowerbed)
        {
            flowerbeds.Remove(flowerbed);
        }

        /// <summary>
        /// A flowerbed's SortingGroup is enabled only when no blanket lies on its root cell.
        /// </summary>
        public void HandleFlowerbedsWithBlanketsSorting()
        {
            foreach (ChipModelFlowerbed flowerbed in flowerbeds)
            {
                flowerbed.GameObject.GetComponent<UnityEngine.Rendering.SortingGroup>().enabled =
                    !M3Core.Instance.BlanketManager.BlanketExists(flowerbed.rootChip.Pos);
            }
        }
    }
}
