/*
 * Result of one spin: special-win flags, free-spin and bonus state, the amount won and optional
 * jackpot data.
 */
using Assets.Scripts.Model.DTO; using System.Collections.Generic;

namespace Assets.Scripts.Model
{
    public class SpinResult
    {
        public bool FiveInRow;
        public bool BigWin;
        public bool MegaWin;
        public bool HugeWin;
        public bool ExtraWin;
        public bool FreeSpinEnd;
        public bool BonusGame;
        public int FreeSpin;
        public long Win;

        public JackpotResponseDTO JackpotResponseData;

        /// <summary>
        /// Null jackpot data, or a total prize of zero, reads as no jackpot.
        /// </summary>
        public bool Jackpot => this.JackpotResponseData != null && this.JackpotResponseData.totalJackpotPrize > 0;
    }
}
