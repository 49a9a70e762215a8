/*
 * Holds shared static alert-scale settings and converts a measured value to an integer alert level
 * on a logarithmic scale. Each level multiplies the value by Ratio, and the scale is anchored so
 * that Value sits at Level. ReverseLevel maps a level back to a value, and GetAveraging looks up
 * per-level averaging counts. Changing any property affects every later call.
 */
namespace AlertLib {
    using System;
    using System.Linq;
    using System.ComponentModel;

    public static class AlertLevelScale {
        private static int level = 1; 
        private static int value = 100; 
        private static float ratio = 2.0f;

        private static int hysteresis = 15;
        private static int yellowLevel = 0;
        private static int orangeLevel = 0;
        private static int[] averaging = new int[5];

        [Category("Reference values")]
        [Description("Alert level where value is specified.")]
        public static int Level { get { return level; } set { level = value; } }
        [Category("Reference values")]
        [Description("Value at specified alert level.")]
        public static int Value { get { return value; } set { AlertLevelScale.value = value; } }

        [Category("Scale")]
        [Description("Ratio of alert levels.")]
        public static float Ratio { get { return ratio; } set { ratio = value; } }

        [Category("Hysteresis")]
        [Description("Hysteresis")]
        public static int Hysteresis { get { return hysteresis; } set { hysteresis = value; } }

        [Category("Colors")]
        [Description("The start level of the yellow color")]
        public static int YellowLevel { get { return yellowLevel; } set { yellowLevel = value; } }

        /// <summary>
        /// The property has only a getter, but it returns the live array, so callers set per-level
        /// counts by writing its elements.
        /// </summary>
        [Category("Averaging")]
        [Description("Averaging values at different levels.")]
        public static int[] Averaging { get { return averaging; } }

        [Category("Colors")]
        [Description("The start level of the orange color")]
        public static int OrangeLevel { get { return orangeLevel; } set { orangeLevel = value; } }

        /// <summary>
        /// Levels outside 0..4 of the five-slot array give 1. Levels inside it give the stored
        /// entry, which is 0 until set.
        /// </summary>
        public static int GetAveraging(int alertLevel) {
            if (alertLevel >= Averaging.Length || alertLevel < 0) {
                return 1;
            }
            return Averaging[alertLevel];
        }

        /// <summary>
        /// The result is ln(refValue·Ratio^Level/Value)/ln(Ratio), cast toward zero and clamped at
        /// 0. With the defaults 1, 100 and 2.0, a refValue of 300 gives ln 6/ln 2 ≈ 2.58, so the
        /// level is 2. Ratio must be positive and not 1 for the scale to be finite.
        /// </summary>
        public static int AlertLevel(double refValue) {
            // Values below 1e-10, including 0 and negatives, give level 0 before any logarithm is
            // taken.
            if (refValue < 1e-10) {
                return 0;
            }
            var scalePerLevel = Math.Pow(Ratio, Level) / Value;
            var levelsPerScale = 1 / Math.Log(Ratio);
            // AlertLevel = 1 / ln(ratio) * ln(refValue * ratio^level / value);
            return Math.Max((int)(Math.Log(refValue * scalePerLevel) * levelsPerScale), 0);
        }

        /// <summary>
        /// The parameter level hides the field, while Level reads the field. With the defaults,
        /// level 3 gives 100 / (1 · 4) = 25.
        /// </summary>
        public static double ReverseLevel(int level) {
            // refValue = Value / (ratio^(Level - 1) * ratio^(level - 1))
            return Value / (Math.Pow(Ratio, Level - 1) * Math.Pow(Ratio, level - 1));
        }
    }
}
