/*
 * Asset base holding a list of T, initialized empty rather than null.
 */
using System.Collections.Generic;

namespace Weldavo.Core.ScriptableObject
{
    public abstract class ListOf<T> : WithDefaultPrefix
    {
        public List<T> List = new List<T>();
    }
}
