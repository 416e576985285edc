/*
 * Describes numeric conditions on payment statistics and checks a list of them against the
 * player's payments. Requirement compares one float against its string Value with a fixed-point
 * operator. RequirementChecker maps each Parameter to a predicate that reads a payment statistic
 * for the period in the optional context.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Welrafen.MCMU.PP;
using Collections;
using UnityEngine;

namespace Requirements
{
    [Serializable]
    public class Requirement
    {
        /// <summary>
        /// Values are scaled by 1e8 and truncated to long before comparison.
        /// </summary>
        const int PRECISION = 100000000;

        public Parameter Parameter;
        public Operator Operator;
        public string Value;

        /// <summary>
        /// Example: value 2.5 and Value "2.5" both become 250000000, so EQ, LE and GE hold. An
        /// operator not in the switch yields false.
        /// </summary>
        public bool Check(float value)
        {
            long x = (long) (value * PRECISION);
            // Value is parsed with invariant culture, so it must use a dot as the decimal
            // separator.
            long v = (long) (float.Parse(Value, NumberFormatInfo.InvariantInfo) * PRECISION);

            switch (Operator)
            {
                case Operator.EQ:
                    return x == v;
                case Operator.LE:
                    return x <= v;
                case Operator.LT:
                    return x < v;
                case Operator.GE:
                    return x >= v;
                case Operator.GT:
                    return x > v;
                default:
                    return false;
            }
        }
    }

    public class RequirementChecker
    {
        private readonly GameSession _session;
        private readonly Dictionary<Parameter, Predicate<Requirement>> _mapping;

        /// <summary>
        /// Holds the context only during a Check call so the predicates can read evaluation_period;
        /// reset to null afterwards.
        /// </summary>
        private UnclassifiedDictionary _context;

        public RequirementChecker(GameSession session)
        {
            _session = session;

            _mapping = new Dictionary<Parameter, Predicate<Requirement>>
            {
                {Parameter.PaymentPeriodSUM, CheckPaymentPeriodSUM},
                {Parameter.PaymentPeriodCNT, CheckPaymentPeriodCNT},
                {Parameter.PaymentPeriodAVG, CheckPaymentPeriodAVG},
                {Parameter.PaymentPeriodMAX, CheckPaymentPeriodMAX},
            };
        }

        /// <summary>
        /// Every requirement must pass; the loop stops at the first failure. An empty list returns
        /// true. A Parameter with no entry in _mapping makes the dictionary indexer throw.
        /// </summary>
        public bool Check(IEnumerable<Requirement> requirements, UnclassifiedDictionary context = null)
        {
            bool result = true;
            _context = context;
            foreach (var requirement in requirements)
            {
                var function = _mapping[requirement.Parameter];

                if (function == null || !function(requirement))
                {
                    Debug.Log("check requirement: failure");
                    result = false;
                    break;
                }
                else
                {
                    Debug.Log("check requirement: success");
                }
            }

            _context = null;
            return result;
        }

        /// <summary>
        /// Each predicate passes evaluation_period from the context, or 0 when there is no context
        /// or key, to the matching PaymentsState statistic.
        /// </summary>
        private bool CheckPaymentPeriodSUM(Requirement requirement) => requirement.Check(_session.PlayerProgress.PaymentsState.GetSumPaymentPeriod(_context?.GetInt("evaluation_period") ?? 0));

        private bool CheckPaymentPeriodCNT(Requirement requirement) => requirement.Check(_session.PlayerProgress.PaymentsState.GetPaymentCount(_context?.GetInt("evaluation_period") ?? 0));

        private bool CheckPaymentPeriodAVG(Requirement requirement) => requirement.Check(_session.PlayerProgress.PaymentsState.GetAveragePaymentPeriod(_context?.GetInt("evaluation_period") ?? 0));

        private bool CheckPaymentPeriodMAX(Requirement requirement) => requirement.Check(_session.PlayerProgress.PaymentsState.GetPaymentMax(_context?.GetInt("evaluation_period") ?? 0));
    }
}
