/*
 * Provides easing curves that map normalized progress, normally 0 to 1, to eased progress, and
 * GetCoeff picks one of them by Easing value. Most curves take only t; the elastic ones also take
 * amplitude and period, and the four-argument bounce pair uses begin b, change c and duration d.
 * GetCoeff fixes those extra arguments for each style. The one style with no case of its own,
 * InOutCubic, goes to easeInOutCubic through the default branch.
 */
using DG.Tweening;
using UnityEngine;

namespace Weldavo.Helpers
{
    public static class CustomTweensHelper
    {
        public enum Easing {
            OutBack,
            InElastic,
            InOutBack,
            InExpo,
            OutBounce,
            OutExpo,
            InOutElastic,
            Normal,
            OutElastic,
            InOutExpo,
            InOutCubic,
            InBounce,
            QuadOut
        };

        public static float easeOutBack(float coeff) {
            float s = 1.70158f;
            // The pre-decrement makes the cubic run on t-1: t=0 gives 1*(2.70158*-1+1.70158)+1 =
            // 0, and t=1 gives 0+1 = 1.
            return (--coeff) * coeff * ((s + 1) * coeff + s) + 1;
        }

        public static float easeInElastic(float coeff) {
            if(Mathf.Approximately(coeff , 0))
            {
                return 0;
            }
            if( Mathf.Approximately(coeff , 1) )
            {
                return 1;
            }

            var s = 1.70158f;
            var p = 0.3f;
            s = p / (2 * Mathf.PI) * Mathf.PI /2;
        
            return -(Mathf.Pow(2 , 10 * (--coeff)) * Mathf.Sin((coeff - s) * 2 * Mathf.PI / p));
        }

        public static float easeInOutBack (float t)
        {
            // s = 1.70158*1.525, about 2.595, sets the overshoot; t is doubled, so the second half
            // is shifted back by 2 to run from -1 to 0.
            float s = 1.70158f * (1.525f);
            if ((t *= 2) < 1)
            {
                return 0.5f * (t * t * (((s) + 1) * t - s));
            }
            t -= 2;
            return 0.5f * (t * t * (((s) + 1) * t + s) + 2);
        }

        public static float easeInExpo (float t)
        {
            // The exact-zero check makes t=0 return 0 rather than 2^-10, about 0.001; t=1 gives
            // 2^0 = 1.
            return (t==0) ? 0 : Mathf.Pow (2, 10 * (t - 1));
        }
        
        public static float easeOutExpo (float t)
        {
            return (t==1) ? 1 : (-Mathf.Pow (2, -10 * t) + 1);
        }

        private static float easeOutBounceHelper_ (float t, float c, float a) 
        {
            // Standard bounce except that each dip after the first arc is scaled by a. At t=6/11
            // it returns c-0.25a: 0.75 with a=1, about 0.625 with the default 1.50158.
            if (t == 1) return c;
            if (t < (4 / 11.0f)) {
                return c * (7.5625f * t * t);
            } else if (t < (8 / 11.0f)) {
                t -= (6 / 11.0f);
                return -a * (1.0f - (7.5625f * t * t + .75f)) + c;
            } else if (t < (10 / 11.0f)) {
                t -= (9 / 11.0f);
                return -a * (1.0f - (7.5625f * t * t + .9375f)) + c;
            } else {
                t -= (21 / 22.0f);
                return -a * (1.0f - (7.5625f * t * t + .984375f)) + c;
            }
        }
        
        public static float easeOutBounce(float t, float a = 1.50158f) {
            return easeOutBounceHelper_(t, 1.0f, a);
        }

        public static float easeInOutElastic(float t, float amplitude, float period)
        {
            if (t == 0) return 0;
            if (t == 1) return 1;
            
            // With GetCoeff's amplitude 1 and period 1, s = asin(1)/(2π) = 0.25, the same as the
            // period/4 branch would give.
            t *= 2;
            float s;
            if( amplitude < 1.0f )
            {
                amplitude = 1.0f;
                s = period/4.0f;
            }
            else
            {
                s = period / (2*Mathf.PI) * Mathf.Asin (1.0f/amplitude);
            }
            
            if (t < 1) {
                // t is reduced by 1 inside Pow before Sin reads it, so both factors use the
                // shifted t.
                return -.5f*(amplitude*Mathf.Pow(2,10*(t-=1))*Mathf.Sin( (t-s)*(2*Mathf.PI)/ period));
            }
            return amplitude*Mathf.Pow(2,-10*(t-=1))*Mathf.Sin((t-s)*(2*Mathf.PI)/period)*0.5f + 1f;
        }

        private static float easeOutElasticHelper_(float t, float b, float c, float d, float a, float p)
        {
            if (t==0) {
                return 0;
            } 
            if (t == 1) {
                return c;
            }
            
            float s;
            // An amplitude below c is raised to c; GetCoeff passes 1.2, which stays, so overshoot
            // peaks start at 1.2 times and shrink by 2^-10t.
            if (a < c) {
                a = c;
                s = p/4.0f;
            } else {
                s = p / (2*Mathf.PI) * Mathf.Asin (c/a);
            }
            
            return a * Mathf.Pow(2,-10*t) * Mathf.Sin((t*1.0f-s)*(2*Mathf.PI)/p) + c;
        }

        public static float easeOutElastic(float t, float amplitude, float period)
        {
            return easeOutElasticHelper_(t, 0, 1, 1, amplitude, period);
        }

        public static float easeInOutExpo (float t)
        {
            if (t==0) return 0;
            if (t==1) return 1;
            // t=0.5 doubles to 1, skips the first branch and returns 0.5*(-1+2) = 0.5, so the two
            // halves meet at the midpoint.
            if ((t*=2) < 1) return 0.5f * Mathf.Pow (2, 10 * (t - 1));
            return 0.5f * (-Mathf.Pow (2, -10 * (t - 1)) + 2);
        }

        public static float easeInOutCubic (float t)
        {
            t *= 2;
            // t=0.5 becomes 1 and takes the second branch: t=-1, so 0.5*(-1+2) = 0.5.
            if (t < 1) return 0.5f * t * t * t;
            t -= 2;
            return 0.5f * (t * t * t + 2);
        }

        public static float easeInBounce (float t,float b, float c, float d) 
        {
            // Mirrors the out-bounce in time and value; t=0 gives c - c + b = b, because the
            // out-bounce reaches c at t=d.
            return c - easeOutBounce (d-t, 0, c, d) + b;
        }

        public static float easeOutBounce(float t, float b, float c, float d) {
            // t is divided by d in the first test, so later branches work on normalized time; at
            // t=d the last branch gives 7.5625*(1/22)² + 0.984375 = 1, returning b+c.
            if ((t /= d) < (4 / 11.0f)) {
                return c*(7.5625f*t*t) + b;
            } else if (t < (8 / 11.0f)) {
                t -= (6 / 11.0f);
                return c*(7.5625f*t*t + 0.75f) + b;
            } else if (t < (10 / 11.0f)) {
                t -= (9 / 11.0f);
                return c*(7.5625f*t*t + 0.9375f) + b;
            } else {
                t -= (21 / 22.0f);
                return c*(7.5625f*t*t + 0.984375f) + b;
            }
        }

        public static float GetCoeff(float factor, Easing style)
        {
            switch (style)
            {
                case Easing.InElastic:
                    // Runs the in-elastic curve backwards and flips it, giving an ease-out shape
                    // with the same endpoints 0 and 1.
                    return 1 - easeInElastic(1-factor);
                case Easing.OutBack:
                    return easeOutBack(factor);
                case Easing.InOutBack:
                    return easeInOutBack(factor);
                case Easing.InExpo:
                    return easeInExpo(factor);
                case Easing.OutBounce:
                    return easeOutBounce(factor);
                case Easing.OutExpo:
                    return easeOutExpo(factor);
                case Easing.InOutElastic:
                    return easeInOutElastic(factor, 1, 1);
                case Easing.Normal:
                    return factor;
                case Easing.OutElastic:
                    return easeOutElastic(factor, 1.2f, 1);
                case Easing.InOutExpo:
                    return easeInOutExpo(factor);
                case Easing.InBounce:
                    return easeInBounce(factor, 0, 1, 1);
                case Easing.QuadOut:
                    // Quadratic ease-out: 0.5 gives 0.5*1.5 = 0.75.
                    return factor * (2 - factor);
                default:
                    return easeInOutCubic(factor);
            }
        }
    }
}
