/*
 * Bomb variant of the shared rectangular explosion. It differs from the blast variant only in its
 * hit group type, its visual and the HitReasonBombExplosion built for each hit cell. Its base hit
 * delay is also 0.02 s.
 */
namespace Match3
{
    public class ExplodeBomb_LogicProcess : ExplodeBlast_LogicProcessBase
    {
        protected override float ExplodeDelay { get { return 0.02f; } }
        protected override HitReasonType HitReasonType { get { return Match3.HitReasonType.BombExplostion; } }

        public ExplodeBomb_LogicProcess(IPoint pos, int xOffset, int yOffset)
         : base(pos, xOffset, yOffset)
        {
        }
        
        protected override VisualProcessBase CreateVisualProcess()
        {
            return new ExplodeBomb_VisualProcess(_pos, ProcessTimer.Duration);
        }
        
        protected override HitReasonBase GetHitReason(IPoint explodePoint, Direction? direction, HitAddons addons)
        {
            return new HitReasonBombExplosion(explodePoint, direction, addons);
        }
    }
}
