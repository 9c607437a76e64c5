// Stand-in for the game server (it can't be had here): the daily quest chain. The server counts
// task progress from what it sees (spins, bonus games, hourly bonuses, levels) by the rules of
// the client's task handlers, and pays a reward only for a completed quest.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanQuestSystem;
using Assets.Scripts.Model.DTO;
using Assets.Scripts.Model.DTO.QuestSystemDTOs;
using SlotExtraLibrary.Helpers.ErrorCodes;

namespace GameServer
{
    public partial class Game
    {
        /// <summary>
        /// Ring i (a day) ends i + 1 days after the chain starts; quests and the chain itself
        /// carry no expiry (MinValue).
        /// </summary>
        private static void SetRingExpiries(Player p)
        {
            for (var i = 0; i < p.QuestChain.ChainProgresses.Length; i++)
                p.QuestChain.ChainProgresses[i].ExpiresOn = p.QuestChainStart.AddDays(i + 1);
        }

        private static bool IsCompleted(QuestProgressDTO quest)
        {
            return quest.TaskProgresses.All(t => t.Progress >= t.Task.TargetValue);
        }

        private static bool IsCompleted(ChainProgressDTO ring)
        {
            return ring.QuestProgresses.All(IsCompleted) && (ring.SpecialQuestProgress == null || IsCompleted(ring.SpecialQuestProgress));
        }

        /// <summary>
        /// As the client picks it: the first ring completed and not yet over, else the first one
        /// not completed.
        /// </summary>
        private static int CurrentRing(Player p)
        {
            var rings = p.QuestChain.ChainProgresses;
            for (var i = 0; i < rings.Length; i++)
            {
                if (IsCompleted(rings[i]) && rings[i].ExpiresOn > Now)
                    return i;
                if (!IsCompleted(rings[i]))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// The tasks the client tracks now: the open quests of the current ring, and its special
        /// quest once every regular quest of the ring is done.
        /// </summary>
        private static IEnumerable<TaskProgressDTO> TrackedTasks(Player p)
        {
            var index = CurrentRing(p);
            if (index < 0)
                yield break;
            var ring = p.QuestChain.ChainProgresses[index];
            var specialOpen = ring.SpecialQuestProgress != null && ring.QuestProgresses.All(IsCompleted);
            var quests = ring.QuestProgresses.Where(q => !IsCompleted(q)).ToList();
            if (specialOpen && !IsCompleted(ring.SpecialQuestProgress))
                quests.Add(ring.SpecialQuestProgress);
            foreach (var quest in quests)
                foreach (var task in quest.TaskProgresses)
                    yield return task;
        }

        /// <summary>
        /// SpinTaskHandler, SpendCoinsTaskHandler and EarnCoinsTaskHandler: line and bet are 0 in
        /// free spins.
        /// </summary>
        private static void TrackSpin(Player p, int slotId, int line, long bet, long won)
        {
            foreach (var tp in TrackedTasks(p).ToList())
            {
                var task = (TaskWire)tp.Task;
                if (!task.MatchesSlot(slotId))
                    continue;
                switch (task.TaskType)
                {
                    case TaskType.Spin:
                        if (task.ForceMaxBet != true && line * bet >= (task.MinBet ?? 0))
                            tp.Progress++;
                        break;
                    case TaskType.SpendCoins:
                        tp.Progress += line * bet;
                        break;
                    case TaskType.EarnCoins:
                        tp.Progress += won;
                        break;
                }
            }
        }

        private static void TrackEarn(Player p, int slotId, long won)
        {
            foreach (var tp in TrackedTasks(p).ToList())
                if (tp.Task.TaskType == TaskType.EarnCoins && ((TaskWire)tp.Task).MatchesSlot(slotId))
                    tp.Progress += won;
        }

        private static void TrackHourlyBonus(Player p)
        {
            foreach (var tp in TrackedTasks(p).ToList())
                if (tp.Task.TaskType == TaskType.CollectHourlyRewards)
                    tp.Progress++;
        }

        /// <summary>
        /// ReachLevelTaskHandler: the progress is the level.
        /// </summary>
        private static void TrackLevel(Player p)
        {
            if (p.QuestChain == null)
                return;
            foreach (var tp in TrackedTasks(p).ToList())
                if (tp.Task.TaskType == TaskType.ReachLevel)
                    tp.Progress = p.Level;
        }

        /// <summary>
        /// Rings whose day is over give their completed, unclaimed quest rewards to the
        /// unclaimed list. A ring that ended unfinished, or a chain with no ring left, starts a
        /// new chain today (its unclaimed ring rewards go to the list too).
        /// </summary>
        private void RefreshQuestChain(Player p)
        {
            var now = Now;
            var restart = true;
            foreach (var ring in p.QuestChain.ChainProgresses)
            {
                if (ring.ExpiresOn > now)
                {
                    restart = false;
                    continue;
                }
                var quests = ring.QuestProgresses.ToList();
                if (ring.SpecialQuestProgress != null)
                    quests.Add(ring.SpecialQuestProgress);
                foreach (var quest in quests.Where(q => !q.IsClaimed && IsCompleted(q)))
                {
                    quest.IsClaimed = true;
                    p.UnclaimedRewards.Add(quest.Reward);
                }
                if (!IsCompleted(ring))
                {
                    restart = true;
                    break;
                }
            }
            if (restart)
                NewQuestChain(p, now);
            TrackLevel(p);
        }

        private void NewQuestChain(Player p, DateTime now)
        {
            foreach (var ring in p.QuestChain.ChainProgresses.Where(r => !r.IsClaimed && r.Reward.Rewards.Length > 0 && IsCompleted(r)))
            {
                ring.IsClaimed = true;
                p.UnclaimedRewards.Add(ring.Reward);
            }
            p.QuestChain = _data.NewQuestChain();
            p.QuestChainStart = now;
            SetRingExpiries(p);
        }

        /// <summary>
        /// Pays a reward: coins, xp (with its level-ups), status points, extra wheel spins.
        /// </summary>
        private void Credit(Player p, QuestRewardDTO reward)
        {
            foreach (var item in reward.Rewards)
            {
                switch (item.RewardType)
                {
                    case QuestRewardType.Coin:
                        p.Budget += item.Amount;
                        break;
                    case QuestRewardType.Xp:
                        GainXp(p, item.Amount);
                        break;
                    case QuestRewardType.StatusPoint:
                        p.StatusPoints += item.Amount;
                        UpdateRank(p);
                        break;
                    case QuestRewardType.ExtraSpin:
                        p.WofSpin += (int)item.Amount;
                        break;
                }
            }
        }

        private Reply Claimed(Player p, QuestRewardDTO reward)
        {
            Credit(p, reward);
            return Reply.Lit(new ClaimQuestRewardResponseDTO { reward = reward });
        }

        /// <summary>
        /// Field idString: "chain,ring,quest" claims a quest (quest = the ring's quest count for
        /// its special quest), "chain,ring" the ring's own (chest) reward.
        /// </summary>
        private Reply ClaimQuestReward(Request r, Player p)
        {
            var parts = (r.Field("idString") ?? string.Empty).Split(',');
            int chain, ringIndex, questIndex = -1;
            if (parts.Length < 2 || parts.Length > 3 || !int.TryParse(parts[0], out chain) || !int.TryParse(parts[1], out ringIndex)
                || (parts.Length == 3 && !int.TryParse(parts[2], out questIndex))
                || chain != 0 || ringIndex < 0 || ringIndex >= p.QuestChain.ChainProgresses.Length)
                return Reply.Error(400, ErrorCodes.MissingUserData);
            var ring = p.QuestChain.ChainProgresses[ringIndex];

            if (parts.Length == 2)
            {
                if (ring.IsClaimed || ring.Reward.Rewards.Length == 0 || !IsCompleted(ring))
                    return Reply.Error(400, ErrorCodes.CheatingIsBad);
                ring.IsClaimed = true;
                return Claimed(p, ring.Reward);
            }

            var quest = questIndex >= 0 && questIndex < ring.QuestProgresses.Length ? ring.QuestProgresses[questIndex]
                : questIndex == ring.QuestProgresses.Length ? ring.SpecialQuestProgress : null;
            if (quest == null || quest.IsClaimed || !IsCompleted(quest))
                return Reply.Error(400, ErrorCodes.CheatingIsBad);
            quest.IsClaimed = true;
            return Claimed(p, quest.Reward);
        }

        /// <summary>
        /// Field id: the index in the player's unclaimed reward list.
        /// </summary>
        private Reply ClaimUnclaimedQuestReward(Request r, Player p)
        {
            var id = r.IntField("id", -1);
            if (id < 0 || id >= p.UnclaimedRewards.Count)
                return Reply.Error(400, ErrorCodes.MissingUserData);
            var reward = p.UnclaimedRewards[id];
            p.UnclaimedRewards.RemoveAt(id);
            return Claimed(p, reward);
        }

        /// <summary>
        /// Field id (the chain's index, 0). Read by the client with Newtonsoft.
        /// </summary>
        private Reply RefreshChain(Request r, Player p)
        {
            if (r.IntField("id", -1) != 0)
                return Reply.Error(400, ErrorCodes.MissingUserData);
            RefreshQuestChain(p);
            return Reply.Newton(new UnclaimedRewardResponseDTO
            {
                newProgress = p.QuestChain,
                unclaimedRewards = p.UnclaimedRewards.ToArray()
            });
        }

        /// <summary>
        /// Field idString "chain,ring,questCount": the ring's special quest with its progress.
        /// Read by the client with Newtonsoft.
        /// </summary>
        private Reply RefreshQuest(Request r, Player p)
        {
            var parts = (r.Field("idString") ?? string.Empty).Split(',');
            int ringIndex;
            if (parts.Length != 3 || parts[0] != "0" || !int.TryParse(parts[1], out ringIndex)
                || ringIndex < 0 || ringIndex >= p.QuestChain.ChainProgresses.Length
                || p.QuestChain.ChainProgresses[ringIndex].SpecialQuestProgress == null)
                return Reply.Error(400, ErrorCodes.MissingUserData);
            return Reply.Newton(new RefreshQuestProgressResponseDTO { questProgress = p.QuestChain.ChainProgresses[ringIndex].SpecialQuestProgress });
        }
    }
}
