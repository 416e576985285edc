using System;

namespace Welrafen.MCMU.Mocks
{
    // одна реальная покупка игрока
    [Serializable]
    public class PayLog
    {
        public string InnAppId;
        public string ProductId;
        public float Usd;
        public long Timestamp;
    }
}
