/*
 * Maps each day of a seven-day cycle to a string id, read from the seven DayN fields; no
 * validation is done.
 */
using System;

namespace Welrafen.MCMU.GD
{
    public class FortuneWheelScenarioTemplate : GameDataTemplateBase
    {
        public string Day1;
        public string Day2;
        public string Day3;
        public string Day4;
        public string Day5;
        public string Day6;
        public string Day7;

        /// <summary>
        /// Days are 1-based: day 3 returns Day3, while 0, 8 or any other value throws
        /// IndexOutOfRangeException.
        /// </summary>
        public string GetRewardId(int day)
        {
            switch (day)
            {
                case 1: return Day1;
                case 2: return Day2;
                case 3: return Day3;
                case 4: return Day4;
                case 5: return Day5;
                case 6: return Day6;
                case 7: return Day7;
            }
            
            throw new IndexOutOfRangeException();
        }

        public override void ValidateSelf()
        {
        }

        public override void ValidateReferences(GameData gameData)
        {
        }
    }
}
