namespace Weldavo.Sequencer.Abstract.TransformLerp
{
    /// <summary>A component whose transparency a lerp can drive (see LerpAlphaModule).</summary>
    public interface IAlphaAdapter
    {
        void SetAlpha(float alpha);

        float GetAlpha();
    }
}
