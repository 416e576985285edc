/*
 * Shows the chip produced by a magic ball: it builds the chip's visual and plays a one-second
 * removal effect at its position, with a zero duration and an empty update and exit.
 */
using UnityEngine;

namespace Match3
{    
    public class GenerateRandomChipByMagicBall_VisualProcess : VisualProcessBase
    {
        private readonly Chip _newChip;
        public GenerateRandomChipByMagicBall_VisualProcess(Chip newChip) : base(0)
        {
            _newChip = newChip;
        }
				
        protected override void DoOnEnter()
        {
            
            VisualFactory.CreateVisualChip(_newChip, false);
            // The effect comes from the resource cache and is placed after the chip's visual is
            // built, so GameObject is set; it takes the chip's x and y, with z forced to -5.
            var effect = M3Core.Instance.ResourceManager.GetInstanceFromCache("Prefabs/Match3Fx/PREF_FX_RemoveMagic");
            Vector3 position = _newChip.GameObject.transform.position;
            position.z = -5;
            effect.transform.position = position;
            effect.GetComponent<ReusableFxTimed>().Play(1f);
        }

        public override void OnUpdate()
        {
            
        }

        public override void OnExit()
        {
            
        }
    }
}
