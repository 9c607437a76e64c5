using System;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.Controllers;
using Xunit;

namespace Tests
{
    public class QuestTests
    {
        static void OpenDailyQuests(TestGame game)
        {
            game.Tap("DailyQuestPopupButton");
            game.RunUntil(() => game.IsShown("QuestItem(Clone)"), "the daily quests");
            game.Run(1f);
        }

        /// <summary>The daily quests show today's quests as the log-in reply has them: each task's text and
        /// progress, the reward, the bonus quest's reward and the time left of the day.</summary>
        [Fact]
        public void TheDailyQuestsShowTheQuestsOfTheLogInReply()
        {
            using (var game = new TestGame())
            {
                game.KnownPlayer(p =>
                {
                    var day = p.QuestChain.ChainProgresses[0];
                    day.QuestProgresses[0].TaskProgresses[0].Progress = 3;
                    day.QuestProgresses[1].TaskProgresses[0].Progress = 5000;
                    p.Level = 2;
                });
                game.SkipWheelIntoLobbyAndFirstSlot();
                OpenDailyQuests(game);

                var screen = game.Screen();
                Assert.Matches(@"QuestText: Spin 10 times in Egypt Slot\.\s+QuestProgressCount: 3 / 10\s+QuestRewardAmountText: 2K", screen);
                Assert.Matches(@"QuestText: Spend 20,000 coins in Any Slot\.\s+QuestProgressCount: 5,000 / 20,000\s+QuestRewardAmountText: 2K", screen);
                Assert.Matches(@"QuestText: Reach 3rd level\.\s+QuestProgressCount: 2 / 3\s+QuestRewardAmountText: 50", screen);
                Assert.Matches(@"TimerText: 23:5\d:\d\d\s+QuestRewardAmountText: 1\s", screen);
            }
        }

        /// <summary>Spins in the task's slot count one each: the notice shows the progress, then the task
        /// completed; the server counts the same.</summary>
        [Fact]
        public void SpinsMakeASpinTaskProgressAndComplete()
        {
            using (var game = new TestGame())
            {
                var player = game.KnownPlayer(p => p.QuestChain.ChainProgresses[0].QuestProgresses[0].TaskProgresses[0].Progress = 8);
                game.SkipWheelIntoLobbyAndFirstSlot();

                game.Spin(TestGame.Losing);
                game.RunUntil(() => game.TextOf("InProgress/ProgressDesc") == "Spin 10 times in Egypt Slot." && game.TextOf("InProgress/ProgressCount") == "9 / 10", "the spin task's progress");
                game.Spin(TestGame.Losing);
                game.RunUntil(() => game.TextOf("Completed/CompletedDesc") == "Spin 10 times in Egypt Slot.", "the spin task completed");

                Assert.Equal(10, player.QuestChain.ChainProgresses[0].QuestProgresses[0].TaskProgresses[0].Progress);
                OpenDailyQuests(game);
                Assert.Matches(@"ClaimButton \[button\]\s+QuestText: Spin 10 times in Egypt Slot\.\s+QuestProgressCount: 10 / 10", game.Screen());
            }
        }

        /// <summary>The day ends with the daily quests open: they close (the quest winner popup follows), the
        /// chain is refreshed from the server (the day's completed quest left unclaimed goes to the unclaimed
        /// rewards), and they open again on the new day's quests.</summary>
        [Fact]
        public void ARingThatExpiresRefreshes()
        {
            using (var game = new TestGame())
            {
                var player = game.KnownPlayer(p =>
                {
                    var day = p.QuestChain.ChainProgresses[0];
                    day.ExpiresOn = DateTime.UtcNow.AddSeconds(60);
                    day.QuestProgresses[0].TaskProgresses[0].Progress = 10;
                });
                game.SkipWheelIntoLobbyAndFirstSlot();
                OpenDailyQuests(game);
                Assert.Matches(@"QuestText: Spin 10 times in Egypt Slot\.\s+QuestProgressCount: 10 / 10", game.Screen());
                Assert.Matches(@"TimerText: 00:00:\d\d", game.Screen());

                // The day is over on the server too when the game's count reaches it.
                player.QuestChain.ChainProgresses[0].ExpiresOn = DateTime.UtcNow;
                game.RunUntil(() => game.IsShown("DailyQuestWinnerPopup/PopupCloseButton"), "the daily quests to close", 120);
                game.Tap("DailyQuestWinnerPopup/PopupCloseButton");
                game.RunUntil(() => Nav.Popup.ActivePopupView == null, "the quest winner popup to close");
                game.RunUntil(() => TestGame.Controller.ActiveUser.UnclaimedQuestRewards.Count == 1, "the refreshed chain");
                Assert.Equal(2000, TestGame.Controller.ActiveUser.UnclaimedQuestRewards[0].Rewards[0].Amount);
                Assert.Single(player.UnclaimedRewards);

                game.Run(3f);
                OpenDailyQuests(game);
                Assert.Matches(@"QuestText: Spin 10 times in Egypt Slot\.\s+QuestProgressCount: 0 / 10", game.Screen());
                Assert.Matches(@"TimerText: 23:5\d:\d\d", game.Screen());
            }
        }

        /// <summary>A player with two unclaimed rewards (2,000 coins, 50 status points) whose day ends with the
        /// quests open: the unclaimed rewards are offered.</summary>
        static GameServer.Player UnclaimedRewardsOffered(TestGame game)
        {
            var player = game.KnownPlayer(p =>
            {
                var day = p.QuestChain.ChainProgresses[0];
                day.ExpiresOn = DateTime.UtcNow.AddSeconds(60);
                p.UnclaimedRewards.Add(day.QuestProgresses[0].Reward);
                p.UnclaimedRewards.Add(day.QuestProgresses[2].Reward);
            });
            game.SkipWheelIntoLobbyAndFirstSlot();
            OpenDailyQuests(game);
            player.QuestChain.ChainProgresses[0].ExpiresOn = DateTime.UtcNow;
            // The rewards show as the game's day ends, before the server answers the refresh it asks for then:
            // wait for the new day's answer too, after which no refresh is due for a day.
            game.RunUntil(() => game.IsShown("UnclaimedRewardItem(Clone)")
                && TestGame.Controller.ActiveUser.QuestChainProgresses[0].ChainProgresses[0].ExpiresOn > GameController.SlotDateTimeNow.AddHours(1), "the unclaimed rewards", 120);
            return player;
        }

        /// <summary>The day ends with unclaimed rewards from earlier days: they are offered, and claiming one
        /// pays it (on the server too) and takes it off the list.</summary>
        [Fact]
        public void ClaimAnUnclaimedReward()
        {
            using (var game = new TestGame())
            {
                var player = UnclaimedRewardsOffered(game);
                game.Run(1f);
                Assert.Matches(@"AmountText: 2,000 Coins\s+ClaimButton \[button\]\s+UnclaimedRewardItem\(Clone\)\s+AmountText: 50 Status Points", game.Screen());

                game.Tap("UnclaimedRewardItem(Clone)/ClaimButton");
                game.RunUntil(() => TestGame.Controller.GetGold() == 102000, "the reward's coins");
                game.Run(1f);
                Assert.DoesNotContain("2,000 Coins", game.Screen());
                Assert.Contains("AmountText: 50 Status Points", game.Screen());
                Assert.Equal(102000, player.Budget);
                Assert.Single(player.UnclaimedRewards);
            }
        }

        /// <summary>An unclaimed reward's claim that the server refuses can be tried again: the second claim
        /// pays and takes that reward alone off the list.</summary>
        [Fact]
        public void AnUnclaimedRewardClaimedAgainAfterARefusalTakesOneRewardOff()
        {
            using (var game = new TestGame())
            {
                var player = UnclaimedRewardsOffered(game);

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

        /// <summary>A spin task counts a spin only in its slot and at its minimum total bet or more; the game
        /// and the server count alike.</summary>
        [Fact]
        public void SpinTasksCountBySlotAndBet()
        {
            using (var game = new TestGame())
            {
                var player = game.KnownPlayer(p =>
                {
                    var quests = p.QuestChain.ChainProgresses[0].QuestProgresses;
                    var egypt = (GameServer.TaskWire)quests[0].TaskProgresses[0].Task;
                    quests[1].TaskProgresses[0].Task = new GameServer.TaskWire { TaskType = egypt.TaskType, TargetValue = 10, SlotId = 2 };
                    quests[2].TaskProgresses[0].Task = new GameServer.TaskWire { TaskType = egypt.TaskType, TargetValue = 10, SlotId = 1, MinBet = 500 };
                    quests[2].TaskProgresses[0].Progress = 0;
                });
                game.SkipWheelIntoLobbyAndFirstSlot();

                // 100 in Egypt Slot, then the most it takes.
                game.Spin(TestGame.Losing);
                game.Tap("MaxBetButton");
                game.Run(1f);
                game.Spin(TestGame.Losing);
                Assert.Equal(20 * 250, TestGame.Controller.CurrentSlotGame.TotalBet);

                OpenDailyQuests(game);
                var screen = game.Screen();
                Assert.Matches(@"QuestText: Spin 10 times in Egypt Slot\.\s+QuestProgressCount: 2 / 10", screen);
                Assert.Matches(@"QuestText: Spin 10 times in Casino Slot\.\s+QuestProgressCount: 0 / 10", screen);
                Assert.Matches(@"QuestText: Spin 10 times in Egypt Slot with minimum 500 bet\.\s+QuestProgressCount: 1 / 10", screen);
                Assert.Equal(new long[] { 2, 0, 1 }, player.QuestChain.ChainProgresses[0].QuestProgresses.Select(q => q.TaskProgresses[0].Progress));
            }
        }

        /// <summary>Today is the first ring not completed, or a completed one whose day is still on; the days
        /// before it show finished, and each chest (one a second day) opens once its day is completed.</summary>
        [Theory]
        [InlineData(1, false, "Day1", "Spin 10 times in Egypt Slot.")]
        [InlineData(1, true, "Day2", "Spin 20 times in Egypt Slot.")]
        [InlineData(2, true, "Day3", "Spin 20 times in Casino Slot.")]
        public void TodayIsTheFirstRingNotDoneOrStillOn(int completedDays, bool over, string today, string firstQuest)
        {
            using (var game = new TestGame())
            {
                game.KnownPlayer(p =>
                {
                    for (var ring = 0; ring < completedDays; ring++)
                    {
                        var day = p.QuestChain.ChainProgresses[ring];
                        foreach (var task in day.QuestProgresses.Concat(new[] { day.SpecialQuestProgress }).SelectMany(q => q.TaskProgresses))
                            task.Progress = task.Task.TargetValue;
                        if (over)
                            day.ExpiresOn = DateTime.UtcNow.AddMinutes(ring - completedDays);
                    }
                });
                game.SkipWheelIntoLobbyAndFirstSlot();
                OpenDailyQuests(game);

                var screen = game.Screen();
                Assert.Contains("QuestText: " + firstQuest, screen);
                // Days before today are finished (their number gone), today and later ones show theirs.
                var todayNumber = int.Parse(today.Substring(3));
                for (var d = 1; d <= 7; d++)
                    Assert.Equal(d >= todayNumber, Regex.IsMatch(screen, "Day" + d + @"\s+NumberText: " + d));
                // The first day's chest opens (its day is completed), the third day's doesn't yet.
                Assert.True(game.IsShown("Chest1/ClaimButton") && UnityEngine.GameObject.Find("Chest1").GetComponent<QuestChestController>().ClaimButton.isActiveAndEnabled);
                Assert.False(UnityEngine.GameObject.Find("Chest2").GetComponent<QuestChestController>().ClaimButton.isActiveAndEnabled);
            }
        }

        /// <summary>A completed quest's claim pays its reward, and the completed day's chest opens, says what
        /// it gave and pays it; the game and the server agree on the budget.</summary>
        [Fact]
        public void ClaimAQuestRewardAndAChest()
        {
            using (var game = new TestGame())
            {
                var player = game.KnownPlayer(p =>
                {
                    var day = p.QuestChain.ChainProgresses[0];
                    var quests = day.QuestProgresses.Concat(new[] { day.SpecialQuestProgress });
                    foreach (var task in quests.SelectMany(q => q.TaskProgresses))
                        task.Progress = task.Task.TargetValue;
                });
                game.SkipWheelIntoLobbyAndFirstSlot();
                OpenDailyQuests(game);
                var budget = TestGame.Controller.GetGold();

                // The first quest (2,000 coins): its claim button goes, the coins come.
                var claim = Player.Commands.Find("ClaimButtonHolder/ClaimButton");
                game.Tap("ClaimButtonHolder/ClaimButton");
                game.RunUntil(() => TestGame.Controller.GetGold() == budget + 2000, "the quest's coins");
                game.RunUntil(() => !claim.activeInHierarchy, "the claimed quest");

                // The first day's chest (10,000 coins): it opens, says what it gave, and the quests come back.
                game.Tap("Chest1/ClaimButton");
                game.RunUntil(() => game.TextOf("MainText") == "You have won 10K coins", "the chest's message");
                game.Tap("Button1");
                game.RunUntil(() => game.IsShown("QuestItem(Clone)"), "the daily quests again");

                Assert.Equal(budget + 12000, TestGame.Controller.GetGold());
                Assert.Equal(player.Budget, TestGame.Controller.GetGold());
                Assert.False(UnityEngine.GameObject.Find("Chest1").GetComponent<QuestChestController>().ClaimButton.isActiveAndEnabled);
            }
        }

        /// <summary>A player at the second level, 1,000 XP short of the third, whose spend quest (2,000 XP) is done.</summary>
        static void AtTheSecondLevelWithTheSpendQuestDone(GameServer.Player p)
        {
            p.QuestChain.ChainProgresses[0].QuestProgresses[1].TaskProgresses[0].Progress = 20000;
            p.Level = 2;
            p.Xp = 19000;
        }

        /// <summary>Claims the spend quest's XP with the quests open, to the third level, and closes the quests.</summary>
        static void ClaimTheSpendQuestsXp(TestGame game)
        {
            game.Tap("ClaimButtonHolder/ClaimButton");
            game.RunUntil(() => TestGame.Controller.ActiveUser.Level == 3, "the third level");
            game.Run(1f);
            game.Tap("DailyQuestPopup/PopupCloseButton");
        }

        /// <summary>The XP of a claimed quest takes the player to the third level with the quests open, before
        /// any spin in the slot, which completes the level quest; the quests closed, the level-up popup
        /// follows, and the quests opened again list the three quests once.</summary>
        [Fact]
        public void AQuestDoneWithTheQuestsOpenLeavesNoRowBehind()
        {
            using (var game = new TestGame())
            {
                game.KnownPlayer(AtTheSecondLevelWithTheSpendQuestDone);
                // No spin yet in the slot: the level-up has no spin result to wait on.
                game.SkipWheelIntoLobbyAndFirstSlot();
                OpenDailyQuests(game);
                Assert.Matches(@"QuestText: Reach 3rd level\.\s+QuestProgressCount: 2 / 3", game.Screen());

                ClaimTheSpendQuestsXp(game);
                game.RunUntil(() => game.IsShown("LevelUpPopup/CollectButton"), "the level-up popup");
                game.CloseAllPopups();
                OpenDailyQuests(game);

                Assert.Equal(3, Regex.Matches(game.Screen(), @"QuestItem\(Clone\)").Count);
                Assert.Single(Regex.Matches(game.Screen(), @"QuestText: Reach 3rd level\.\s+QuestProgressCount: 3 / 3"));
            }
        }

        /// <summary>Three Bonuses on the top line, the bonus game's three picks, and its end splash over.</summary>
        static void PlayABonusGame(TestGame game)
        {
            game.Spin(7, 1, 2, 2, 0, 3, 7, 0, 4, 7, 5, 6, 5, 6, 1);
            for (var step = 1; step <= 3; step++)
                game.Tap("Pick" + step);
            game.RunUntil(() => !TestGame.Controller.CurrentSlotGame.InBonusGame && TestGame.Controller.WindowFlowController.IsSemaphoreDown((int)Assets.Scripts.WindowSemaphoreFlags.Splash), "the bonus game's end");
        }

        /// <summary>The same quest's XP claimed after a spin whose bonus game has ended: the level-up popup
        /// follows the claim and its Collect brings the budget to the server's; the next bonus game shows
        /// no level-up popup again, and the top panel the player's level.</summary>
        [Fact]
        public void AQuestLevelUpAfterABonusGameShowsItsPopupOnce()
        {
            using (var game = new TestGame())
            {
                game.KnownPlayer(AtTheSecondLevelWithTheSpendQuestDone);
                game.SkipWheelIntoLobbyAndFirstSlot();
                PlayABonusGame(game);
                OpenDailyQuests(game);

                ClaimTheSpendQuestsXp(game);
                game.Tap("LevelUpPopup/CollectButton");
                game.RunUntil(() => TestGame.Controller.GetGold() == game.ServerPlayer.Budget, "the level gift");

                PlayABonusGame(game);
                game.Run(3f);
                Assert.False(game.IsShown("LevelUpPopup/CollectButton"));
                Assert.Equal(game.ServerPlayer.Budget, TestGame.Controller.GetGold());
                Assert.Contains("LevelSummaryText: Lv. 3", game.Screen());
            }
        }

        /// <summary>A day without a bonus quest shows its last quest in the bonus row. The first day's chest
        /// (its XP) completes the second day's level quests with the quests open; they open again after
        /// the chest's message with one bonus row.</summary>
        [Fact]
        public void ADayWithoutABonusQuestHasOneBonusRow()
        {
            using (var game = new TestGame())
            {
                game.KnownPlayer(p =>
                {
                    var first = p.QuestChain.ChainProgresses[0];
                    foreach (var task in first.QuestProgresses.Concat(new[] { first.SpecialQuestProgress }).SelectMany(q => q.TaskProgresses))
                        task.Progress = task.Task.TargetValue;
                    first.ExpiresOn = DateTime.UtcNow.AddMinutes(-1);
                    // Its chest gives the 2,000 XP of its spend quest.
                    first.Reward = first.QuestProgresses[1].Reward;
                    var second = p.QuestChain.ChainProgresses[1];
                    foreach (var quest in second.QuestProgresses)
                        quest.TaskProgresses[0].Task = first.QuestProgresses[2].TaskProgresses[0].Task;
                    second.SpecialQuestProgress = null;
                    p.Level = 2;
                    p.Xp = 19000;
                });
                game.SkipWheelIntoLobbyAndFirstSlot();
                // A spin first: a level-up in a slot reads the slot's last spin.
                game.Spin(TestGame.Losing);
                OpenDailyQuests(game);

                game.Tap("Chest1/ClaimButton");
                game.RunUntil(() => game.TextOf("MainText") == "You have won 2K experience points", "the chest's message");
                game.Tap("Button1");
                game.RunUntil(() => game.IsShown("QuestItem(Clone)"), "the daily quests again");
                game.Run(1f);

                Assert.Equal(3, (int)TestGame.Controller.ActiveUser.Level);
                Assert.Equal(1, UnityEngine.GameObject.Find("BonusLayoutGroup").transform.childCount);
            }
        }

        /// <summary>A day done and claimed to its last reward ends with its quests open, which closes them; an
        /// earlier day's unclaimed reward claimed then is no claim of the closed quests: the new day's
        /// quests, opened at once, stay on their page.</summary>
        [Fact]
        public void AClaimAfterTheQuestsClosedLeavesTheNextDaysQuests()
        {
            using (var game = new TestGame())
            {
                var player = game.KnownPlayer(p =>
                {
                    var day = p.QuestChain.ChainProgresses[0];
                    foreach (var quest in day.QuestProgresses.Concat(new[] { day.SpecialQuestProgress }))
                    {
                        quest.TaskProgresses[0].Progress = quest.TaskProgresses[0].Task.TargetValue;
                        quest.IsClaimed = true;
                    }
                    day.IsClaimed = true;
                    day.ExpiresOn = DateTime.UtcNow.AddSeconds(60);
                    p.UnclaimedRewards.Add(day.QuestProgresses[0].Reward);
                });
                game.SkipWheelIntoLobbyAndFirstSlot();
                game.Tap("DailyQuestPopupButton");
                game.RunUntil(() => game.IsShown("NextMissionsTimerText"), "the day's quests done");

                player.QuestChain.ChainProgresses[0].ExpiresOn = DateTime.UtcNow;
                game.RunUntil(() => game.IsShown("UnclaimedRewardItem(Clone)"), "the unclaimed rewards", 120);
                game.Tap("UnclaimedRewardItem(Clone)/ClaimButton");
                game.Tap("DailyQuestWinnerPopup/PopupCloseButton");
                game.RunUntil(() => Nav.Popup.ActivePopupView == null, "the quest winner popup to close");
                game.Tap("DailyQuestPopupButton");
                game.RunUntil(() => game.IsShown("QuestItem(Clone)"), "the new day's quests");
                game.Run(3f);

                Assert.True(game.IsShown("QuestInProgressPage/TimerText"));
                Assert.False(game.IsShown("QuestCompletedPage"));
            }
        }

        /// <summary>A quest chain made from definitions left at the default duration (none) never expires,
        /// nor do its days.</summary>
        [Fact]
        public void AChainDefinedWithoutADurationNeverExpires()
        {
            var day = new Assets.Dranolio.PanQuestSystem.ChainDefinition(new System.Collections.Generic.List<Assets.Dranolio.PanQuestSystem.QuestDefinition>(), null, DateTime.UtcNow);
            var chain = new Assets.Dranolio.PanQuestSystem.QuestChainProgress(new Assets.Dranolio.PanQuestSystem.QuestChainDefinition(new System.Collections.Generic.List<Assets.Dranolio.PanQuestSystem.ChainDefinition> { day }, null, DateTime.UtcNow));

            Assert.False(chain.IsExpired());
            Assert.False(chain.ChainProgresses[0].IsExpired());
        }

        /// <summary>A serializable dictionary with nothing in it yet (the popups' and panels' definitions
        /// before any is set) iterates nothing.</summary>
        [Fact]
        public void AnEmptySerializableDictionaryIteratesNothing()
        {
            var definitions = new Assets.Dranolio.PanNavigation.SerializableDictionary.SerializableDictionary<int, string>();
            var count = 0;
            foreach (var definition in definitions)
                count++;

            Assert.Equal(0, count);
        }
    }
}
