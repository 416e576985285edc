/*
 * Drives a BlanketLinker for the help editor. On enable it initialises the component with Data and
 * Value and snaps it to its parent's origin, and every frame it re-applies Value. PlayDestroy runs
 * a half-second coroutine that feeds the component's destroy visuals a progress value rising from
 * 0. Each entry point returns early when no component is attached.
 */
using System.Collections;
using System.Collections.Generic;
using Weldavo.Core.ComponentProxy;
using Match3;
using UnityEngine;

namespace HelpEditor
{
    public class BlanketLinkerProxy : ComponentProxy<BlanketLinker>
    {
        public BlanketObjectData Data = null;

        public int Value = 1;
        
        protected override void OnEnable()
        {
            base.OnEnable();

            if (!IsComponentExists)
            {
                return;
            }
            
            Component.Init(Data);
            Component.SetValue(Value);
            Component.transform.localPosition = Vector3.zero;
        }


        public void PlayDestroy()
        {
            if (!IsComponentExists)
            {
                return;
            }

            StartCoroutine(DestroyAnimation(0.5f));
        }
        
        
        IEnumerator DestroyAnimation(float duration)
        {
            Component.PlayDestroy();
            
            var fullTime = duration;
            while (duration > 0f)
            {
                // Progress is the share of time used: with 0.5 s total and 0.1 s left it is 0.8.
                // The loop stops before progress reaches 1.
                var progress = 1f - (duration / fullTime);
                Component.BlanketDestroy_VisualUpdate(progress);
                
                duration -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }
        
        
        void Update()
        {
            if (!IsComponentExists)
            {
                return;
            }
            
            // Set again each frame, so a changed Value reaches the component on the next Update.
            Component.SetValue(Value);
        }
    }
}
