/*
 * Round-trips two rewards through Reward.SerializeList, a ByteStream and Reward.DeserializeList,
 * checking that the encoding is 14 bytes long and that count, order, a negative amount and a
 * reward type cast from 9 all come back unchanged.
 */
using System.Collections.Generic;
using SlotExtraLibrary;
using SlotExtraLibrary.Models.General;
using Xunit;

namespace Tests
{
    public class RewardTests
    {
        [Fact]
        public void ListOfRewardsComesBackThroughTheByteStream()
        {
            var rewards = new List<Reward> { new Reward(1500, RewardTypes.Chip), new Reward(-7, (RewardTypes)9) };

            byte[] bytes = Reward.SerializeList(rewards);
            var bs = new ByteStream();
            bs.AddBytes(bytes);
            List<Reward> back = Reward.DeserializeList(bs);

            Assert.Equal(14, bytes.Length);
            Assert.Equal(2, back.Count);
            Assert.Equal(1500, back[0].Amount);
            Assert.Equal(RewardTypes.Chip, back[0].RewardType);
            Assert.Equal(-7, back[1].Amount);
            Assert.Equal((RewardTypes)9, back[1].RewardType);
        }
    }
}
