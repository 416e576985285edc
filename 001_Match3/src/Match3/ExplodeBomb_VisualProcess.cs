namespace Match3
{
    public class ExplodeBomb_VisualProcess : ExplodeBlast_VisualProcessBase
    {
        protected override string FXPrefabName { get { return "Prefabs/Match3Fx/PREF_FX_ExplodeBomb"; } }

        public ExplodeBomb_VisualProcess(IPoint pos, int duration) : base(pos, duration) { }
    }
}
