/*
 * Shared store of colors set in the inspector: one array indexed by score type, one indexed by
 * rarity for backgrounds, and single colors for ratings and chemistry levels.
 */
using UnityEngine;

namespace UI
{
    public class ColorPalette : SingletonBehaviour<ColorPalette>
    {
        public Color[] colorsByScoreType;

        /// <summary>
        /// ColorUsage(true, true) enables alpha and HDR, so these colors can go above 1 in
        /// intensity.
        /// </summary>
        [ColorUsage(true, true)]
        public Color amazingColor;
        [ColorUsage(true, true)]
        public Color normalColor;
        [ColorUsage(true, true)]
        public Color goodChemistryColor;
        [ColorUsage(true, true)]
        public Color okChemistryColor;
        [ColorUsage(true, true)]
        public Color badChemistryColor;

        public Color[] bgColorByRarity;
    }
}
