/*
 * Reward pairs an integer amount with a RewardTypes kind and converts to and from bytes through
 * ByteStream. Serialize writes the Int32 amount and then one byte for the type, and Deserialize
 * reads them back in that order. SerializeList writes the count first and then each reward's
 * bytes. DeserializeList reads that count and then that many rewards, so the two list methods must
 * be used as a pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SlotExtraLibrary.Models.General
{
    public class Reward : IStreamable
    {
        public int Amount { get; set; }
        public RewardTypes RewardType { get; set; }

        public Reward() { }
        public Reward(int amount, RewardTypes rewardType)
        {
            Amount = amount;
            RewardType = rewardType;
        }
        /// <summary>
        /// Reads the fields from the stream in the same order Deserialize uses.
        /// </summary>
        public Reward(ByteStream bs) 
        { 
            Deserialize(bs);
        }

        #region IStreamable Members

        /// <summary>
        /// Writes this instance to a byte array.
        /// </summary>
        public byte[] Serialize()
        {
            ByteStream bs = new ByteStream();

            bs.AddInt32(Amount);
            bs.AddByte((byte)RewardType);

            return bs.ToArray();
        } //Serialize

        /// <summary>
        /// Sets this instance with data from a byte array.
        /// </summary>
        public void Deserialize(ByteStream bs)
        {
            Amount = bs.GetInt32();
            RewardType = (RewardTypes)bs.GetByte();
        } //Deserialize

        #endregion

        public static List<Reward> DeserializeList(ByteStream bs)
        {
            List<Reward> rewardList = new List<Reward>();

            // A zero or negative count skips the loop and returns an empty list.
            int numberOfReward = bs.GetInt32();
            for (int i = 0; i < numberOfReward; i++)
                rewardList.Add(new Reward(bs));

            return rewardList;
        }

        public static byte[] SerializeList(List<Reward> rewardList)
        {
            ByteStream bs = new ByteStream();

            bs.AddInt32(rewardList.Count);
            foreach (Reward reward in rewardList)
                bs.AddBytes(reward.Serialize());

            return bs.ToArray();
        }
    }

    /// <summary>
    /// Byte-backed so each value fits the single byte Serialize writes; Chip is its only member.
    /// </summary>
    public enum RewardTypes : byte
    {
        Chip = 0,
    }
}
