/*
 * Animates the creation of a four-match bomb. The cloned chip objects slide from their start
 * positions to the bonus cell's world position, while the new bonus visual is built, the matched
 * cells get highlight processes and a sound plays. The clones are destroyed on exit.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using UnityEngine;

namespace Match3
{    
    public class HandleMatch4_VisualProcess : VisualProcessBase
    {
        private readonly Dictionary<GameObject,Vector3> _gameObjectsByStartPos;
        private readonly Cell _cell;
        private readonly Vector3 _endPos;
        private readonly List<Cell> _cells;
        public HandleMatch4_VisualProcess(List<GameObject> gameObjects, IPoint mainPoint, List<Cell> cells, int duration) : base(duration)
        {
            _gameObjectsByStartPos = new Dictionary<GameObject, Vector3>();
            foreach (var go in gameObjects)
            {
                // Start positions are captured at construction; each object must be distinct, or
                // Dictionary.Add throws.
                _gameObjectsByStartPos.Add(go,go.transform.position);
            }
            _cell = M3Core.Instance.Grid.GetCell(mainPoint.X, mainPoint.Y);
            _endPos = Match3Utils.GridToWorld(mainPoint.X, mainPoint.Y);
            _cells = cells;
        }

        protected override void DoOnEnter()
        {
            // The bonus chip's visual is built at the start, so it is present while the clones fly
            // toward it.
            VisualFactory.CreateVisualChip(_cell.Chip, true);
            _cells.Do(a => M3Core.Instance.ProcessManager.StartLogicProcess(new HighlightCell_LogicProcess(a,false)));
            M3Core.Instance.GameSounds.PlaySound(AudioClipName.diamond_appear);
        }

        public override void OnUpdate()
        {
            foreach (var go in _gameObjectsByStartPos)
            {
                // A linear move driven by Progress: at 0.5, each clone sits halfway between its
                // start and the bonus cell.
                go.Key.transform.position = Vector3.Lerp(go.Value, _endPos, Progress);
            }
        }

        public override void OnExit()
        {
            foreach (var go in _gameObjectsByStartPos)
            {
                // Only the clones are destroyed; the bonus chip's own visual stays.
                Object.Destroy(go.Key);
            }
        }
    }
}
