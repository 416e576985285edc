// Stand-in for Lofelt Nice Vibrations (Lofelt.NiceVibrations): the game's files only import the namespace and
// use none of its members; the haptic presets' class is here so that the namespace exists.
namespace Lofelt.NiceVibrations
{
    public static class HapticPatterns
    {
    }
}
