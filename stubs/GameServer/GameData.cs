// Stand-in for the game server (it can't be had here): the small game it serves, read from the
// one data file shipped with it (game.json). The parts are the client's own wire shapes.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Model.DTO;
using Assets.Scripts.Model.DTO.QuestSystemDTOs;
using Newtonsoft.Json;

namespace GameServer
{
    public class GameData
    {
        public ServerVersionInfoDTO serverVersion;

        /// <summary>
        /// What a new player starts with.
        /// </summary>
        public long startBudget;
        public int startLevel;
        public string guestName;

        /// <summary>
        /// Sent by /getGeneralInfo; the server fills the times (server time, jackpot start dates,
        /// next leaderboard reset) when it answers.
        /// </summary>
        public GeneralInfoDTO generalInfo;

        /// <summary>
        /// Machine data per slot, sent by /enterSlot; ids match lobbyInfo's SlotItemInfos.
        /// </summary>
        public List<SlotMachineDTO> slots;

        /// <summary>
        /// Chance that a qualifying paid spin starts the jackpot wheels.
        /// </summary>
        public double jackpotChance;

        /// <summary>
        /// The weekly leaderboard pool and each place's share of it.
        /// </summary>
        public long leaderboardPool;
        public double[] leaderboardShares;

        /// <summary>
        /// The daily quest chain a new player gets; ring i lasts until day i + 1 of the chain.
        /// </summary>
        public QuestChainProgressDTO questChain;

        public static JsonSerializerSettings Settings
        {
            get { return new JsonSerializerSettings { Converters = { new TaskWireConverter() } }; }
        }

        /// <summary>
        /// The game.json shipped beside the program.
        /// </summary>
        public static GameData Load()
        {
            return Load(Path.Combine(System.AppContext.BaseDirectory, "game.json"));
        }

        public static GameData Load(string path)
        {
            return JsonConvert.DeserializeObject<GameData>(File.ReadAllText(path), Settings);
        }

        public SlotMachineDTO Slot(int id)
        {
            return slots.FirstOrDefault(s => s.id == id);
        }

        public Assets.Scripts.Model.SlotItemInfo SlotInfo(int id)
        {
            return generalInfo.lobbyInfo.SlotPackageInfos.SelectMany(p => p.SlotItemInfos).FirstOrDefault(s => s.Id == id);
        }

        public JackpotDataDTO Jackpot(int slotId)
        {
            return generalInfo.jackpotData.jackpotData.FirstOrDefault(j => j.slotId == slotId);
        }

        /// <summary>
        /// A fresh copy of the quest chain template, tasks kept as TaskWire.
        /// </summary>
        public QuestChainProgressDTO NewQuestChain()
        {
            return JsonConvert.DeserializeObject<QuestChainProgressDTO>(JsonConvert.SerializeObject(questChain), Settings);
        }
    }
}
