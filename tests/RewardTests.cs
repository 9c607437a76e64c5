using System;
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

        /// <summary>An unclaimed reward's claim that the server refuses can be tried again: the second claim
        /// pays and takes that reward alone off the list.</summary>
        [Fact]
        public void AnUnclaimedRewardClaimedAgainAfterARefusalTakesOneRewardOff()
        {
            using (var game = new TestGame())
            {
                var player = game.KnownPlayer(p =>
                {
                    var day = p.QuestChain.ChainProgresses[0];
                    day.ExpiresOn = DateTime.UtcNow.AddSeconds(60);
                    p.UnclaimedRewards.Add(day.QuestProgresses[0].Reward);
                    p.UnclaimedRewards.Add(day.QuestProgresses[2].Reward);
                });
                game.SkipWheelIntoLobbyAndFirstSlot();
                game.Tap("DailyQuestPopupButton");
                game.RunUntil(() => game.IsShown("QuestItem(Clone)"), "the daily quests");
                player.QuestChain.ChainProgresses[0].ExpiresOn = DateTime.UtcNow;
                game.RunUntil(() => game.IsShown("UnclaimedRewardItem(Clone)"), "the unclaimed rewards", 120);

                // The server has no reward to give at the first claim, and has both again at the second.
                var rewards = player.UnclaimedRewards.ToArray();
                player.UnclaimedRewards.Clear();
                var claim = Player.Commands.Find("UnclaimedRewardItem(Clone)/ClaimButton").GetComponent<UnityEngine.UI.Button>();
                game.Tap("UnclaimedRewardItem(Clone)/ClaimButton");
                game.RunUntil(() => claim.interactable, "the refused claim");
                player.UnclaimedRewards.AddRange(rewards);
                game.Tap("UnclaimedRewardItem(Clone)/ClaimButton");
                game.RunUntil(() => TestGame.Controller.GetGold() == 102000, "the reward's coins");
                game.Run(1f);

                Assert.Single(TestGame.Controller.ActiveUser.UnclaimedQuestRewards);
                Assert.Single(player.UnclaimedRewards);
                Assert.Contains("AmountText: 50 Status Points", game.Screen());
            }
        }
    }
}
