/*
 * Describes a Transform tween as a sequencer event. The event class stores a transform source, a
 * begin hook, start and end points and a settings asset, and each GetInterpreter call hands them
 * to a new Interpreters.TransformLerp that runs it. The three ScriptableObject classes are
 * editor-created curve assets that map a progress value to a position, a Z value or a uniform
 * scale.
 */
using System;
using UnityEngine;
using Weldavo.Sequencer.Interpreters;
using Weldavo.Core.ScriptableObject;

namespace Weldavo.Sequencer.Abstract.TransformLerp
{
    public class TransformLerp : AbstractEventBase
    {
        private Func<Transform> _trasform;
        private readonly Action<Transform> _onBegin;
        private readonly Func<Vector3> _from;
        private readonly Func<Vector3> _to;
        private TransformLerpSettingsBase _settings;
        
        /// <summary>
        /// The four constructors differ only in whether from and to arrive as delegates or as fixed
        /// vectors. Fixed vectors are wrapped in lambdas, so the interpreter always receives two
        /// Func&lt;Vector3&gt; values, and delegate endpoints are read only when the interpreter
        /// calls them.
        /// </summary>
        public TransformLerp(Func<Transform> trasform, Action<Transform> onBegin, Func<Vector3> from, Func<Vector3> to, TransformLerpSettingsBase settings) {
            _trasform = trasform;
            _onBegin = onBegin;
            _from = from;
            _to = to;
            _settings = settings;
        }
        
        public TransformLerp(Func<Transform> trasform, Action<Transform> onBegin, Func<Vector3> from, Vector3 to, TransformLerpSettingsBase settings) {
            _trasform = trasform;
            _onBegin = onBegin;
            _from = from;
            _to = () => to;
            _settings = settings;
        }
        
        public TransformLerp(Func<Transform> trasform, Action<Transform> onBegin, Vector3 from, Vector3 to, TransformLerpSettingsBase settings) {
            _trasform = trasform;
            _onBegin = onBegin;
            _from = () => from;
            _to = () => to;
            _settings = settings;
        }
        
        public TransformLerp(Func<Transform> trasform, Action<Transform> onBegin, Vector3 from, Func<Vector3> to, TransformLerpSettingsBase settings) {
            _trasform = trasform;
            _onBegin = onBegin;
            _from = () => from;
            _to = to;
            _settings = settings;
        }
        
        /// <summary>
        /// Builds a fresh interpreter on each call, so replays share the same delegates and
        /// settings but no run state.
        /// </summary>
        public override InterpreterBase GetInterpreter()
        {
            return new Interpreters.TransformLerp(_trasform, _onBegin, _from, _to, _settings);
        }
    }
    
    [CreateAssetMenu(fileName = "TransformLerpPositionCurve", menuName = "Weldavo/Effects/TransformLerp/Position")]
	public class TransformLerpPositionCurve : SelectableScriptableObject
	{
	    public AnimationCurve XCurve = AnimationCurve.Constant(0, 1, 0);
	    public AnimationCurve YCurve = AnimationCurve.Constant(0, 1, 0);
	    public AnimationCurve ZCurve = AnimationCurve.Constant(0, 1, 0);
	    
	    public Vector3 Lerp(float state, Vector3 start, Vector3 finish)
	    {
	        // Straight lerp plus a per-axis offset from the curves, and the default flat-zero
	        // curves add nothing. Example: start (0,0,0), finish (2,0,0), state 0.5 and YCurve 1
	        // at 0.5 give (1,1,0).
	        return Vector3.Lerp(start, finish, state) + new Vector3(XCurve.Evaluate(state), YCurve.Evaluate(state), ZCurve.Evaluate(state));
	    }
	}
    
    [CreateAssetMenu(fileName = "TransformLerpRotationCurve", menuName = "Weldavo/Effects/TransformLerp/Rotation")]
	public class TransformLerpRotationCurve : SelectableScriptableObject
	{
	    public AnimationCurve ZCurve = AnimationCurve.Constant(0, 1, 0);
	    
	    public float Lerp(float state)
	    {
	        return ZCurve.Evaluate(state);
	    }
	}
    
    [CreateAssetMenu(fileName = "TransformLerpScaleCurve", menuName = "Weldavo/Effects/TransformLerp/Scale")]
    public class TransformLerpScaleCurve : SelectableScriptableObject
    {
        public AnimationCurve Curve = AnimationCurve.Constant(0, 1, 1);
        
        public Vector3 Lerp(float state)
        {
            // Uniform scale factor, and the default flat curve of 1 yields Vector3.one.
            return Vector3.one * Curve.Evaluate(state);
        }
    }
}
