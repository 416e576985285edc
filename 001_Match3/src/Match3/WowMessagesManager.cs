/*
 * Shows at most one celebration message between Resets. A message is chosen only when the
 * destroyed chip is a bonus and the hit came from one of four explosion kinds. Each kind maps to
 * its own message colour, and the message process starts after 0.5 s. The static lookups map each
 * message colour to a display duration, a prefab path and an audio clip name. Any other type gives
 * 0 or null.
 */
namespace Match3
{
    public class WowMessagesManager
    {
        /// <summary>
        /// Latch that CheckDestroy sets and only Reset clears.
        /// </summary>
        bool messageShowed;

        public void CheckDestroy(HitReasonBase hitReason, Cell cell)
        {
            if (messageShowed)
            {
                return;
            }

            LogicProcessBase liveProcChip = null;
            // cell.Chip is read without a null check, so the cell must still hold its chip when
            // this is called. Non-bonus chips never trigger a message.
            if (cell.Chip.Properties.BonusType == BonusType.NONE)
            {
                liveProcChip = null;
            }
            else if (hitReason.Type == HitReasonType.AccumulatedBombExplosion)
            {
                liveProcChip = new ShowWowMessage_LogicProcess(WowMessageType.WOW_MESSAGE_GREEN);
            }
            else if (hitReason.Type == HitReasonType.BlastExplosion)
            {
                liveProcChip = new ShowWowMessage_LogicProcess(WowMessageType.WOW_MESSAGE_YELLOW);
            }
            else if (hitReason.Type == HitReasonType.BombExplostion)
            {
                liveProcChip = new ShowWowMessage_LogicProcess(WowMessageType.WOW_MESSAGE_BLUE);
            }
            else if (hitReason.Type == HitReasonType.CrossExplosion)
            {
                liveProcChip = new ShowWowMessage_LogicProcess(WowMessageType.WOW_MESSAGE_PINK);
            }

            // The latch is set only when a message actually starts. A hit of another reason type
            // leaves it open for a later bonus destruction.
            if (liveProcChip != null)
            {
                M3Core.Instance.ProcessManager.StartLogicProcessWithDelay(liveProcChip, 0.5f);
                messageShowed = true;
            }
        }

        public void Reset()
        {
            messageShowed = false;
        }

        public static float GetDuration(WowMessageType type)
        {
            // Green lasts 2.5 s, the other three colours 2.2 s, and anything else 0.
            if (type == WowMessageType.WOW_MESSAGE_GREEN)
            {
                return 2.5f;
            }

            if (type == WowMessageType.WOW_MESSAGE_PINK)
            {
                return 2.2f;
            }

            if (type == WowMessageType.WOW_MESSAGE_YELLOW)
            {
                return 2.2f;
            }

            if (type == WowMessageType.WOW_MESSAGE_BLUE)
            {
                return 2.2f;
            }

            return 0;
        }

        public static string GetPrefabName(WowMessageType type)
        {
            if (type == WowMessageType.WOW_MESSAGE_GREEN)
            {
                return "Prefabs/Match3Fx/PREF_FX_Text_Sweetilicious";
            }

            if (type == WowMessageType.WOW_MESSAGE_PINK)
            {
                return "Prefabs/Match3Fx/PREF_FX_Text_Yum_yum";
            }

            if (type == WowMessageType.WOW_MESSAGE_YELLOW)
            {
                return "Prefabs/Match3Fx/PREF_FX_Text_Creamtastic";
            }

            if (type == WowMessageType.WOW_MESSAGE_BLUE)
            {
                return "Prefabs/Match3Fx/PREF_FX_Text_Omnomnom";
            }

            // An unknown type gives null, so callers must handle a missing prefab path.
            return null;
        }

        public static string GetAudio(WowMessageType type)
        {
            // Stays null for an unknown type. Known types use their enum member names as clip
            // names.
            string res = null;

            if (type == WowMessageType.WOW_MESSAGE_GREEN)
            {
                res = AudioClipName.cheers4_sweetilicious.ToString();
            }
            else if (type == WowMessageType.WOW_MESSAGE_PINK)
            {
                res = AudioClipName.cheers2_yumyum.ToString();
            }
            else if (type == WowMessageType.WOW_MESSAGE_YELLOW)
            {
                res = AudioClipName.cheers1_creamtastic.ToString();
            }
            else if (type == WowMessageType.WOW_MESSAGE_BLUE)
            {
                res = AudioClipName.cheers3_omnomnom.ToString();
            }

            return res;
        }
    }
}
