/*
 * Shows the cross explosion effect at one grid point and tints its four ray sprites with the
 * colour of the triggering chip. It also plays the striped-launch sound. The world position is
 * computed once in the constructor, and DoOnEnter does all the work; the update and exit steps do
 * nothing.
 */
using Utils;
using UnityEngine;

namespace Match3
{
    public class ExplodeCross_VisualProcess : VisualProcessBase
    {
        private readonly Vector3 _pos;
        private readonly ChipColor _color;

        private readonly Color[] _colors = new Color[0];

        public ExplodeCross_VisualProcess(IPoint pos, ChipColor color, int duration) : base(duration)
        {
            _pos = Match3Utils.GridToWorld(pos.X, pos.Y);
            _color = color;
        }

        protected override void DoOnEnter()
        {
            var fx = M3Core.Instance.ResourceManager.GetInstanceFromCache("Prefabs/Match3Fx/PREF_FX_ExplodeCross");
            fx.transform.position = _pos;
            fx.GetComponent<ReusableFxTimed>().Play();

            // The chip colour's enum value indexes the configured colour table, so the table needs
            // an entry for every colour passed in. The four child paths must exist in the prefab,
            // otherwise Transform.Find returns null.
            Color color = Constants.Instance.ChipColorToColor[(int) _color];
            fx.transform.Find("root/bomb_ray_left/color").GetComponent<SpriteRenderer>().color = color;
            fx.transform.Find("root/bomb_ray_top/color").GetComponent<SpriteRenderer>().color = color;
            fx.transform.Find("root/bomb_ray_right/color").GetComponent<SpriteRenderer>().color = color;
            fx.transform.Find("root/bomb_ray_bottom/color").GetComponent<SpriteRenderer>().color = color;

            M3Core.Instance.GameSounds.PlaySound(AudioClipName.striped_launch);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
