// Stand-in for the Unity engine (UnityEngine): Random, Unity's bounds (int max exclusive, float max inclusive) over a System.Random.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random _rng = new System.Random();

        /// <summary>
        /// The seed restarts this stub's own System.Random sequence. Unity uses a different
        /// generator, so the same seed does not give the numbers Unity would.
        /// </summary>
        public static void InitState(int seed) => _rng = new System.Random(seed);

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value => (float)(_rng.Next(0, 16777217) / 16777216.0);

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max)
        {
            if (min < max) return _rng.Next(min, max);
            if (min > max) return max + 1 + _rng.Next(min - max);
            return min;
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = _rng.NextDouble() * Math.PI * 2.0;
                double radius = Math.Sqrt(_rng.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                while (v.sqrMagnitude > 1f);
                return v;
            }
        }
    }
}
