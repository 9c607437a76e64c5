// The bundle prefab of a slot machine, as the slot scene's SlotStarter instantiates it: the reels (SlotGame
// with its five reels, woken first), then the play screen (SceneSlotGame with its audio, the bonus game and
// the sound util), and the symbol prefabs the reels pool.
using System.Linq;
using Assets.SlotPerfectKit.Scripts;
using BE;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class SlotPrefab
    {
        const int ReelCount = 5;

        /// <summary>Symbol prefabs, one per symbol of the machine's deck, in deck order (the server's
        /// machines have ten).</summary>
        const int SymbolCount = 10;

        /// <summary>The deck's paying symbols, before its Bonus, Scatter and Wild (the pay table's rows).</summary>
        public const int NormalSymbols = SymbolCount - 3;

        /// <summary>Rows shown plus the hidden top place.</summary>
        const int Places = 4;

        /// <summary>Picks offered in each step of the bonus game.</summary>
        const int Picks = 3;

        public static GameObject BuildMachine(string name)
        {
            var machine = Build.Go(name);

            var slot = Build.Add<SlotGame>("Slot", machine.transform);
            slot.gameObject.AddComponent<BEObjectPool>();
            // The reel tuning, in world units (SlotGame divides the speeds by 1000 at Start): a place is
            // 0.1 high and the reels turn twenty places a second from their first step. A stopped reel
            // brakes over its last four places no slower than 1 a second and bounces a little, so it
            // lands within half a second of its stop, even one stopped before it has sped up.
            slot.SymbolSize = 0.08f;
            slot.MarginSize = 0.02f;
            slot.SpeedMax = 2000f;
            slot.Acceleration = 100000f;
            slot.BreakAcceleration = 4000f;
            slot.DampingMultiplier = 0.25f;
            var place = slot.SymbolSize + slot.MarginSize;
            for (int i = 0; i < ReelCount; i++)
            {
                var reel = Build.Add<UISGReel>("Reel" + (i + 1), slot.transform);
                reel.transform.localPosition = new Vector3((i - 2) * place, 0f, 0f);
                reel.SpinStopTime = SpinController.SPIN_STOP_TIME_NORMAL;
                reel.Symbols = new GameObject[Places];
                // Place 0 is the bottom row; the reel runs downwards, so new symbols come in at the top.
                reel.SymbolPos = Enumerable.Range(0, Places).Select(row => new Vector3(0f, (row - 1) * place, 0f)).ToArray();
                slot.Reels.Add(reel);
            }

            var symbols = Build.Go("Symbols", machine.transform, false);
            slot.SymbolPrefabs = Enumerable.Range(0, SymbolCount).Select(i => BuildSymbol(i, symbols.transform)).ToArray();

            var scene = Build.Add<SceneSlotGame>("SceneSlotGame", machine.transform);
            scene.Slot = slot;
            scene.SlotMachineAudios = scene.gameObject.AddComponent<SlotMachineAudios>();
            scene.gameObject.AddComponent<BEUtil>();
            scene.MiniGame = scene.gameObject.AddComponent<MiniGameController>();
            scene.MiniGame.MiniGamePanel = Build.Go("MiniGamePanel", scene.transform);
            scene.MiniGame.PickButtons = Enumerable.Range(1, Picks).Select(i =>
            {
                var pick = Build.Add<Button>("Pick" + i, scene.MiniGame.MiniGamePanel.transform);
                Build.Add<Text>("Prize", pick.transform);
                return pick;
            }).ToArray();
            scene.MiniGame.StepText = Build.Add<Text>("StepText", scene.MiniGame.MiniGamePanel.transform);
            scene.MiniGame.TotalWinText = Build.Add<Text>("TotalWinText", scene.MiniGame.MiniGamePanel.transform);
            return machine;
        }

        /// <summary>A symbol and its art, named after its place in the deck.</summary>
        static GameObject BuildSymbol(int index, Transform parent)
        {
            var symbol = Build.Add<SymbolManager>("Symbol" + index, parent);
            symbol.SymbolAnimation = Build.Art("SymbolAnimation", symbol.transform, "Symbol" + index);
            return symbol.gameObject;
        }
    }
}
