using UnityEngine;

namespace Sandbox.JALDEZA
{
    public static class EaseExtensions
    {
        /// <summary>
        /// Ease-in-out over t clamped to [0, 1]: 0 gives 0 and 1 gives exactly 1; a higher power
        /// makes the start and end slower.
        /// </summary>
        public static float Ease(this float t, float power)
        {
            t = Mathf.Clamp01(t);
            if (t < .5f)
            {
                return Mathf.Pow(2 * t, power) / 2;
            }
            return 1 - Mathf.Pow(2 * (1 - t), power) / 2;
        }
    }
}
