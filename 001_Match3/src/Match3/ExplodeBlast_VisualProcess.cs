namespace Match3
{
    public class ExplodeBlast_VisualProcess : ExplodeBlast_VisualProcessBase
    {
        protected override string FXPrefabName { get { return "Prefabs/Match3Fx/PREF_FX_ExplodeBlast"; } }

        public ExplodeBlast_VisualProcess(IPoint pos, int duration) : base(pos, duration) { }
    }
}
