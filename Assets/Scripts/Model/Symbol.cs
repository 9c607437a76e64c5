/*
 * Serializable description of a reel symbol, holding its rewards, prefab and kind, with a helper
 * that maps a type name to SymbolType.
 */
using UnityEngine;

namespace Assets.Scripts.Model
{
    [System.Serializable]
    public class Symbol
    {
        public int[] reward { get; set; }
        public GameObject prfab;
        public SymbolType type;

        /// <summary>
        /// Matching is exact and case-sensitive: "Scatter" maps to Scatter, while "scatter", null
        /// or any other string falls back to Normal.
        /// </summary>
        public static SymbolType StringToSymbolType(string str)
        {
            SymbolType type = SymbolType.Normal;
            switch (str)
            {
                case "Wild":
                    type = SymbolType.Wild;
                    break;

                case "Scatter":
                    type = SymbolType.Scatter;
                    break;

                case "Bonus":
                    type = SymbolType.Bonus;
                    break;
            }
            return type;
        }
    }
}
