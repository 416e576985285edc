/*
 * Shows a score popup over a board cell. The constructor maps the cell into the main UI's space.
 * DoOnEnter takes the prefab from the resource cache, places it, fills it and plays it. Update and
 * exit do nothing.
 */
using UnityEngine;

namespace Match3
{
    public class TOShowCollectedScoreProcess_VisualProcess : VisualProcessBase
    {
        readonly private Match3MainUI _mainUi;
        readonly private Vector3 _pos;
        readonly private int _score;
        readonly private string _icon;
        readonly private bool _isBonuses;

        public TOShowCollectedScoreProcess_VisualProcess(IPoint pos, int score, string icon, int duration, bool isBonuses) : base(duration)
        {
            _score = score;
            _icon = icon;
            _isBonuses = isBonuses;

            _mainUi = UiManager.GetUI<Match3MainUI>(false);

            // Three steps: grid to world, world to screen through Camera.main, then screen back to
            // world through the main UI's camera. This places the popup over the cell inside the
            // UI, which renders with its own camera.
            Vector3 worldPos  = Match3Utils.GridToWorld(pos.X, pos.Y, 0f);
            Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
            _pos = _mainUi.camera.ScreenToWorldPoint(screenPos);
        }

        protected override void DoOnEnter()
        {
            GameObject fx_go = M3Core.Instance.ResourceManager.GetInstanceFromCache("Prefabs/Match3Fx/PREF_FX_TOCollectedScore");
            fx_go.transform.SetParent(_mainUi.transform);
            fx_go.transform.localScale = Vector3.one;
            fx_go.transform.position = _pos;

            var toCollectedScoreFxView = fx_go.GetComponent<TOCollectedScoreFxView>();
            toCollectedScoreFxView.Initialize(_icon, _score, _isBonuses);

            var fx = fx_go.GetComponent<ReusableFxTimed>();
            // Plays for 1 second, separate from the duration given to the base constructor.
            fx.Play(1f);
        }

        public override void OnUpdate() { }
        public override void OnExit() { }
    }
}
