/*
 * Slides a destroyed tornado's object from its cell toward the lower left over two seconds' worth
 * of frames. It then returns the object to the cache.
 */
#nullable enable

using UnityEngine;

namespace Match3
{
    public class DestroyTornado_VisualProcess : VisualProcessBase
    {
        private readonly GameObject _go;
        private readonly Vector3 _startPos;
        private readonly Vector3 _endPos;

        public DestroyTornado_VisualProcess(Tornado tornado) : base(FrameManager.TimeToFrames(2f))
        {
            _go = tornado.GameObject;
            _startPos = Match3Utils.GridToWorld(tornado.Pos.X, tornado.Pos.Y, -3f);
            // The end point is 10 units left and 10 units down, at the same depth of -3.
            _endPos = _startPos + new Vector3(-10f, -10f, 0f);
        }

        protected override void DoOnEnter()
        {
        }

        public override void OnUpdate()
        {
            _go.transform.position = Vector3.Lerp(_startPos, _endPos, Progress);
        }

        public override void OnExit()
        {
            Utils.GameObjectExtensions.ReturnToCache(_go);
        }
    }
}
