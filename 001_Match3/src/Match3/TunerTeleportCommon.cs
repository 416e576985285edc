using UnityEngine;

namespace Match3 {
    public class TunerTeleportCommon : TunerTeleportBase {
        public GameObject GameObjectIn;
        public GameObject GameObjectOut;
        public GameObject MaskIn;
        public GameObject MaskOut;

        public TunerTeleportCommon(IPoint inPoint, IPoint outPoint) : base(inPoint, outPoint) {
        }
    }
}
