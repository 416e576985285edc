/*
 * A singleton asset that holds a horizontal pixel offset. GetSafeRect takes Screen.safeArea and,
 * when Offset is nonzero, moves xMin left and xMax right by Offset, which widens the rect on both
 * sides.
 */
namespace UI.SafeArea
{
    using Weldavo.Core.Singleton;
    using UnityEngine;

    [CreateAssetMenu(fileName = "SafeRectWindowModuleData", menuName = "SYTAREX/Singleton/SafeRectWindowModuleData")]
    public class SafeAreaData : SOSingleton<SafeAreaData>
    {
        public const int OFFSET_IPHONE_X = 50;

        public int Offset;
        
        public Rect GetSafeRect()
        {
            var safeArea = Screen.safeArea;
            if (Offset != 0)
            {
                safeArea.xMin -= Offset;
                safeArea.xMax += Offset;
            }

            return safeArea;
        }
    }
}
