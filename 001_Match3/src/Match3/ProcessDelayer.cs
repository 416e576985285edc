/*
 * Pairs a logic process with its start frame; only the Spawned flag can change after construction.
 */
using UnityEngine.Assertions;

namespace Match3
{
    public class ProcessDelayer
    {
        public readonly int StartFrame;
        public readonly LogicProcessBase Process;
        public bool Spawned;

        public ProcessDelayer(int startFrame, LogicProcessBase process)
        {
            StartFrame = startFrame;
            Process = process;
        }
    }
}
