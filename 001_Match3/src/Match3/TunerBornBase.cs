/*
 * Spawn-point markers on the board. The abstract base stores a fixed type and cell, the COMMON
 * variant adds a Mask object, and the JAR variant keeps a list of types to generate.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3 {
    public class TunerBornCommon : TunerBornBase {
        public GameObject Mask;

        public TunerBornCommon(IPoint pos) : base(TunerBornType.COMMON, pos) {

        }
    }

    public class TunerBornJar : TunerBornBase {
        public readonly List<JarGenerateType> TypesToGenerate;

        public TunerBornJar(IPoint pos, List<JarGenerateType> typesToGenerate) : base(TunerBornType.JAR, pos) {
            // Keeps the caller's list reference as given.
            TypesToGenerate = typesToGenerate;
        }

        public int GetRandomTypeToGenerate() {
            return 1;
        }
    }

    public abstract class TunerBornBase : VisualHolder {
        public readonly TunerBornType Type;
        public readonly IPoint Pos;

        protected TunerBornBase(TunerBornType type, IPoint pos) {
            Type = type;
            Pos = pos;
        }
    }
}
