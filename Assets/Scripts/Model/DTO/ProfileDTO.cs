/*
 * Common response carrying a user's profile: ids, coin budget, name and email, rank and status
 * points, greatest win, winning and losing spin counts, start date, and favourite game as an int.
 */
using System;
using System.Xml.Serialization;
using Assets.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts.Model.DTO {
    public class ProfileDTO : CommonResponseDTO
    {
        public ProfileDTO()
        {
        }

        public string id { get; set; }
        public string platformUserID { get; set; }
        public long budget { get; set; }
        public string userName { get; set; }
        public string userEmail { get; set; }
        public int rank { get; set; }
        public long statusPoints { get; set; }
        public long greatestWin { get; set; }
        public long winningSpins { get; set; }
        public long losingSpins { get; set; }
        public System.DateTime startDate { get; set; }
        public int favoriteGame { get; set; }
    }
}
