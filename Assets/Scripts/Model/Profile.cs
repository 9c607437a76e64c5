/*
 * Holds a player profile read from a ProfileDTO. The constructor copies every DTO field one to one
 * into the public fields and properties without validation, so the object reflects the DTO only as
 * it was at construction.
 */
using Assets.Scripts.Model.DTO;
using SlotExtraLibrary.Helpers.Enums;
using System;

namespace Assets.Scripts.Model
{
    public class Profile
    {
        public string UserID;
        public string PlatformUserID;
        public string UserName;
        public string UserEmail;
        public long Budget;
        public Ranks Rank;
        
        public long StatusPoints; //market value

        public Profile(ProfileDTO profileDTO)
        {
            this.UserID = profileDTO.id;
            this.PlatformUserID = profileDTO.platformUserID;
            this.UserName = profileDTO.userName;
            this.UserEmail = profileDTO.userEmail;
            this.Budget = profileDTO.budget;
            // The rank goes through a byte before becoming a Ranks value, and the enum cast does
            // not check that the result names a defined rank.
            this.Rank = (Ranks)(byte)profileDTO.rank;
            this.StatusPoints = profileDTO.statusPoints;

            this.GreatestWin = profileDTO.greatestWin;
            this.WinningSpins = profileDTO.winningSpins;
            this.LosingSpins = profileDTO.losingSpins;
            this.StartDate = profileDTO.startDate;
            this.FavoriteGame = profileDTO.favoriteGame;
        }

        public long GreatestWin { get; set; }
        public long WinningSpins { get; set; }
        public long LosingSpins { get; set; }
        public DateTime StartDate { get; set; }
        public int FavoriteGame { get; set; }
    }
}
