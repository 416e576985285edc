/*
 * Serializable pair of player progress state and a fast-load flag.
 */
using System;

namespace Loading
{
    [Serializable]
    public class LoadingParameters
    {
        public PlayerProgress State;
        public bool FastLoad;
    }
}
