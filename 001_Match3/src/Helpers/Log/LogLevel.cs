/*
 * Three log levels, Editor, Debug and Release, numbered 0 to 2.
 */
namespace Helpers.Log
{
    public enum LogLevel
    {
        Editor,
        Debug,
        Release
    }
}
