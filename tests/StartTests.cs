using System.Linq;
using Assets.Scripts.Controllers;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        /// <summary>The start as a person plays it: the lobby shows the budget and the slot tiles, a tile
        /// opens its slot, and a spin charges the bet and pays the win, the same as on the server.</summary>
        [Fact]
        public void LobbyTileOpensItsSlotAndASpinPaysOnTheServersBudget()
        {
            using (var game = new TestGame())
            {
                game.SkipWheelIntoFirstSlot();
                game.GoToLobby();

                var lobby = game.Screen();
                Assert.Contains("BudgetText: 100,000", lobby);
                Assert.Contains("(art EgyptSlot_Button_SkeletonData)", lobby);
                Assert.Contains("(art CasinoSlot_Button_SkeletonData)", lobby);

                game.Tap("SlotItem(Clone)");
                game.RunUntil(() => TestGame.Controller.IsInGame && TestGame.Controller.CurrentSceneSlotGame != null, "the slot");
                game.CloseAllPopups();
                Assert.Equal("EgyptSlot", TestGame.Controller.CurrentSlotMachine.Name);

                // The middle row pays three of symbol 0.
                game.Server.Game.Decks.Enqueue(new[] { 1, 0, 2, 2, 0, 3, 3, 0, 4, 4, 5, 6, 5, 6, 1 });
                var slot = TestGame.Controller.CurrentSlotGame;
                var budget = TestGame.Controller.GetGold();
                game.Tap("SpinButton");
                game.RunUntil(() => slot.InResult && !slot.SpinController.InSpin, "the spin's result");

                Assert.True(slot.TotalSpinWin > 0);
                Assert.Equal(budget - slot.TotalBet + slot.TotalSpinWin, TestGame.Controller.GetGold());
                Assert.Equal(game.ServerPlayer.Budget, TestGame.Controller.GetGold());
            }
        }
    }
}
