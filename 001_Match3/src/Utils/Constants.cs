using UnityEngine;
using Weldavo.Core.Singleton;

namespace Utils
{
    /// <summary>
    /// Постоянные игры. Статические — неизменные; Instance — настройки из ассета Resources/Constants
    /// (кривые и тайминги поля match-3); без ассета действуют значения ниже.
    /// Остальные постоянные приложения (пути, адреса, версия) дописываются в эту же partial-часть рядом.
    /// </summary>
    public partial class Constants : SOSingleton<Constants>
    {
        // шаг логики match-3 (FixedUpdate), с. — в кадрах считают FrameManager и процессы
        public const float FixedDeltaTime = 0.02f;
        public const float ExplodePrepaireTiming = 0.5f;
        public const float ReshuffleDuration = 1.5f;
        public const float Timing_DonutBoxHitByBonusCooldown = 0.3f;
        public const bool NeedDelayedFallForEachChip = true;
        public const float NewFallDelay = 0.05f;

        public const string SelectedChipFx = "Prefabs/Match3Fx/PREF_FX_Selected_Chip";
        public const string AccumulatedBombChargeFlyFx = "Prefabs/Match3Fx/PREF_FX_Accumulated_Bomb_Charge_Fly";
        public const string AccumulatedBombSpawnFlyFx = "Prefabs/Match3Fx/PREF_FX_Accumulated_Bomb_Spawn_Fly";

        public const string SubstringToReplace_Amount = "{amount}";
        public const string SubstringToReplace_ColorName = "{color}";
        public const string SubstringToReplace_BonusName = "{bonus}";

        public GameLoadType GameLoadType = GameLoadType.NORMAL;
        public bool Match3WithVisual = true;
        public bool DebugCellVisualizer;
        public bool DebugChipVisualizer;

        // время падения на клетку по числу клеток, пролетённых подряд (первая — медленнее)
        public float[] FallTimingByContiniousFallsCount = { 0.12f, 0.09f, 0.075f, 0.065f, 0.06f };
        public float EndFallTiming = 0.12f;

        // цвет фишки по ChipColor
        public Color[] ChipColorToColor =
        {
            new Color(0.2f, 0.5f, 1f), Color.yellow, Color.green, new Color(1f, 0.55f, 0f),
            Color.red, new Color(0.6f, 0.2f, 0.9f), new Color(0.1f, 0.1f, 0.6f),
        };

        public AnimationCurve NewFallCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        public AnimationCurve EndFallCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        public AnimationCurve LevelTask_FlyElement_Speed = AnimationCurve.EaseInOut(0, 0, 1, 1);
        public AnimationCurve LevelTask_FlyElement_Alpha = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.8f, 1), new Keyframe(1, 0));
        public AnimationCurve LevelTask_FlyGoldbarSpeed = AnimationCurve.EaseInOut(0, 0, 1, 1);
        public AnimationCurve SpiderWebGrowCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        public AnimationCurve StartBoosterSpawnScale = AnimationCurve.EaseInOut(0, 0, 1, 1);
        public AnimationCurve StartBoosterSpawnAlpha = AnimationCurve.Linear(0, 0, 1, 1);
        public AnimationCurve StartBoosterWavePos = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        public AnimationCurve PenguinFlyScale = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1.3f), new Keyframe(1, 1));
        public AnimationCurve TornadoScaleWhileMoveCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1.2f), new Keyframe(1, 1));
        public AnimationCurve CellHighlightAlpha = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        public AnimationCurve BonusBoxGenerateBonusScale = AnimationCurve.EaseInOut(0, 0, 1, 1);
        // длительность полёта (с) по расстоянию в клетках
        public AnimationCurve PetardDurationByDistance = AnimationCurve.Linear(0, 0.4f, 10, 1.2f);
        public AnimationCurve TornadoDurationByDistance = AnimationCurve.Linear(0, 0.3f, 10, 1f);
        // размер и сдвиг камеры поля по нормированному соотношению сторон экрана
        public AnimationCurve Match3CameraSizeCurve = AnimationCurve.Linear(0, 7f, 1, 9f);
        public AnimationCurve Match3CameraRectCurve = AnimationCurve.Linear(0, 0f, 1, 0f);
    }
}
