/*
 * Base popup that plays an animated mechanic demo and shows its localized description. Initialize
 * creates one HelpRenderer, routes its render texture into the RawImage and shows the loader.
 * SetData then picks a TechnicData entry, loads its animation prefab from Resources and hands it
 * to the renderer, hiding the loader one frame later. On disable the renderer is destroyed and the
 * current data cleared, so the next opening builds both again.
 */
using HelpEditor;
using LoadableContent.Expeditions.UI.ExpeditionsMechanicsUI;
using TMPro;
using Weldavo.Core.ComponentProxy.Common.Text;
using UI;
using UI.Core.Popup;
using UI.Match3HelpUI;
using Utils;
using Weldavo.Core;
using Weldavo.Core.Extensions;
using Newtonsoft.Json;
using UniRx;
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using UnityEngine.UI;
using TechnicData = UI.Match3HelpUI.MechanicsLibrary.TechnicData;

namespace LoadableContent.Expeditions.UI.ExpeditionsMechanicsUI
{
    public class ExpeditionsMatch3HelpUIBase : ExpeditionsPopup
    {
        [InlineEditor]
        public MechanicsLibrary Data;

        public HelpRenderer HelpRendererPrefab;

        private HelpRenderer _helpRenderer;

        public LocalizedTextModule DescriptionLocalizer;

        public GameObject Loader;

        private TechnicData _currentData;

        [SerializeField]
        private RawImage _renderImage;

        public override bool InteractiveTransitions => true;

        public void Initialize(ExpeditionModel expeditionModel)
        {
            base.Initialize(expeditionModel);

            InitHelpRenderer();
            SetLoaderState(true);
        }

        private void InitHelpRenderer()
        {
            // Only one renderer exists per popup; repeated Initialize calls reuse it until Unload
            // destroys it.
            if (_helpRenderer == null)
            {
                var renderer = InstantiateProxy.Inst(HelpRendererPrefab);
                renderer.gameObject.SetActive(true);
                _helpRenderer = renderer.GetComponent<HelpRenderer>();
                _helpRenderer.InitRenderTexture();

                _renderImage.texture = _helpRenderer.RenderTexture;
            }

        }

        private void DeinitHelpRenderer()
        {
            if (_helpRenderer != null)
            {
                _renderImage.texture = null;
                _helpRenderer.DeinitRenderTexture();
                // The field is not reset here. Unity's null check reports a destroyed object as
                // null, which lets InitHelpRenderer create a fresh renderer later.
                Destroy(_helpRenderer.gameObject);
            }
        }

        private void SetHelp(GameObject helpPrefab)
        {
            if (_helpRenderer != null)
            {
                _helpRenderer.Set(helpPrefab);
            }
        }

        private GameObject LoadHelpPrefab(string visalId)
        {
            // For example, visual id 12 loads "Help/PREF_Help_Anim_12".
            return ResourcesProxy.Load<GameObject>($"Help/PREF_Help_Anim_{visalId}");
        }

        protected void SetData(string id)
        {
            // Ids match ignoring case; for example, "bomb" selects the entry with Id "Bomb".
            var data = Data.List.First(technicData => technicData.Id.Equals(id, StringComparison.OrdinalIgnoreCase));
            SetData(data);
        }

        protected virtual void SetData(TechnicData data)
        {
            // Showing the same data again skips the reload and leaves the loader as it is.
            if(_currentData == data)
            {
                return;
            }

            // _currentData is stored before the prefab check. A missing prefab therefore leaves
            // the loader visible, and a repeat call with that data returns early.
            _currentData = data;
            DescriptionLocalizer.UpdateKey(data.DescriptionKey);

            string visalId = data.VisualId;
            GameObject prefab = LoadHelpPrefab(visalId);

            if (prefab == null)
                return;

            SetHelp(prefab);

            // The loader is hidden on the next Update frame rather than at once.
            Observable.NextFrame(FrameCountType.Update)
                .Subscribe((unit) =>
                {
                    SetLoaderState(false);
                });

        }

        [UIAction]
        public void OnOkClick()
        {
            PlayButtonSound();
            Close();
        }

        private void Unload()
        {
            DeinitHelpRenderer();
            _currentData = null;
        }

        private void SetLoaderState(bool state)
        {
            if (Loader != null)
            {
                Loader.SetActive(state);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Unload();
        }
    }
}
