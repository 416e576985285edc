using System.Collections.Generic;
using System.Linq;
using Utils;
using Welrafen.MCMU.Mocks;

namespace Welrafen.MCMU.PP
{
    // реальные платежи игрока: итоги и журнал покупок для выборок за период
    public class PaymentsState
    {
        public int RealSpentSum;
        public int RealSpentCount;
        public int RealSpentLast;
        public int RealSpentMax;
        public long RealSpentDate;
        public long RealSpentGameTime;
        public List<PayLog> paylogs = new List<PayLog>();

        public float GetAverageRealSpent()
        {
            return RealSpentCount == 0 ? 0f : (float) RealSpentSum / RealSpentCount;
        }

        private IEnumerable<PayLog> InPeriod(long periodSeconds)
        {
            long from = TimeMachine.NowUnixSeconds(true) - periodSeconds;
            return paylogs.Where(p => p.Timestamp >= from);
        }

        public float GetSumPaymentPeriod(long periodSeconds)
        {
            return InPeriod(periodSeconds).Sum(p => p.Usd);
        }

        public int GetPaymentCount(long periodSeconds)
        {
            return InPeriod(periodSeconds).Count();
        }

        public float GetAveragePaymentPeriod(long periodSeconds)
        {
            int count = GetPaymentCount(periodSeconds);
            return count == 0 ? 0f : GetSumPaymentPeriod(periodSeconds) / count;
        }

        public float GetPaymentMax(long periodSeconds)
        {
            return InPeriod(periodSeconds).Select(p => p.Usd).DefaultIfEmpty(0f).Max();
        }
    }
}
