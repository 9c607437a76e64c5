using System;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Scripts.Controllers;
using BE;
using UnityEngine;

/// <summary>
/// Lets the player pick one of four line-and-bet combinations that qualify for the jackpot on the
/// current machine.
/// </summary>
public class JackpotPopup : PopupView
{
    #region Fields

    public JackpotPopup_BetButton BetButton1;
    public JackpotPopup_BetButton BetButton2;
    public JackpotPopup_BetButton BetButton3;
    public JackpotPopup_BetButton BetButton4;

    private JackpotParams _parameters;

    private int _minBet;
    private int _jackpotMinLineBet;
    private int _jackpotMinBetFiveTimes;
    private int _jackpotMinBet;

    private int[] _chosen = new int[2];

    #endregion

    #region Getter

    private GameController _gameController
    {
        get
        {
            return GameController.Instance;
        }
    }

    #endregion

    #region MonoBehaviour

    // ReSharper disable once EmptyConstructor
    public JackpotPopup() { }

    #endregion

    protected override void Open(NavParams args)
    {
        base.Open(args);

        _parameters = (JackpotParams)args;
        // The event is static; OnClosed takes the handler off again, so each open adds one.
        JackpotPopup_BetButton.BetButtonClickedEvent += OnBetButtonClicked;

        CloseCallback = args.CloseCallback;
        OpenCallback = args.OpenCallback;

        // The last entry in LineTable is used as the line count, which assumes the table is in
        // ascending order with the largest count last.
        var activeLineCount = _parameters.CurrentSlotMachine.LineTable[_parameters.CurrentSlotMachine.LineTable.Count - 1];
        _jackpotMinBet = GameController.Instance.JackpotController.GetMinJackpotBet(_parameters.CurrentSlotMachine.Id);
        // Per-line bet for the jackpot minimum, rounded up so the total reaches it. For example, a
        // minimum of 1000 over 20 lines gives 50, and over 30 lines 34.
        _jackpotMinLineBet = (_jackpotMinBet + activeLineCount - 1) / activeLineCount;

        var tempBetList = SceneSlotGame.Instance.Slot.TempBetList;
        // Both jackpot per-line bets are added to the shared bet list if missing, so the bet index
        // lookups on buttons 1 and 2 can find them.
        if (!tempBetList.Contains(_jackpotMinLineBet))
        {
            SceneSlotGame.Instance.Slot.TempBetList.Add(_jackpotMinLineBet);
        }

        _jackpotMinBetFiveTimes = _jackpotMinLineBet * 5;

        if (!tempBetList.Contains(_jackpotMinBetFiveTimes))
        {
            SceneSlotGame.Instance.Slot.TempBetList.Add(_jackpotMinBetFiveTimes);

        }

        // The list is sorted before any index is taken from it, so the click handler finds the
        // same bets in it.
        SceneSlotGame.Instance.Slot.TempBetList.Sort();

        // Each button shows the total it sets: five times, or once, the jackpot minimum rounded up
        // to a whole line bet.
        BetButton1.SetBetAmount(_jackpotMinBetFiveTimes * activeLineCount);
        BetButton2.SetBetAmount(_jackpotMinLineBet * activeLineCount);

        var suggestedTotalBet = 0L;
        // A value of -1 for button 3 means no combination was found, and button 3 then falls back
        // to the minimum line-by-bet amount. Line and bet are only chosen here; button 3 sets them.
        if (SceneSlotGame.Instance.ChooseBestSuitableLineAndBet(5, false, out _chosen, _jackpotMinBet - 1))
        {
            suggestedTotalBet = _parameters.CurrentSlotMachine.LineTable[_chosen[0]] * (SceneSlotGame.Instance.Slot.TempBetList[_chosen[1]]);
        }
        else
        {
            suggestedTotalBet = -1;
        }
        BetButton3.SetBetAmount(suggestedTotalBet);

        _minBet = SceneSlotGame.Instance.Slot.TempBetList[0];
        var lowestTotalBet = activeLineCount * _minBet;

        if (suggestedTotalBet < 0)
        {
            BetButton3.SetBetAmount(lowestTotalBet);
            BetButton4.gameObject.SetActive(false);
        }
        else
        {
            BetButton4.SetBetAmount(lowestTotalBet);
            // Button 4 is hidden when it would show the same amount as button 3.
            BetButton4.gameObject.SetActive(!(suggestedTotalBet == lowestTotalBet));
        }

        gameObject.SetActive(true);
    }

    private void OnBetButtonClicked(int buttonId)
    {
        switch (buttonId)
        {
            case 1:

                var fiveTimesBetIndex = SceneSlotGame.Instance.Slot.TempBetList.FindIndex(b =>
                {
                    return b == _jackpotMinBetFiveTimes;
                });

                _gameController.CurrentSceneSlotGame.Slot.LineSet(_parameters.CurrentSlotMachine.LineTable.Count - 1);
                _gameController.CurrentSceneSlotGame.Slot.BetSet(fiveTimesBetIndex);
                break;

            case 2:
                var minLineBetIndex = SceneSlotGame.Instance.Slot.TempBetList.FindIndex(b =>
                {
                    return b == _jackpotMinLineBet;
                });

                _gameController.CurrentSceneSlotGame.Slot.LineSet(_parameters.CurrentSlotMachine.LineTable.Count - 1);
                _gameController.CurrentSceneSlotGame.Slot.BetSet(minLineBetIndex);
                break;

            case 3:

                _gameController.CurrentSceneSlotGame.Slot.LineSet(_chosen[0]);
                _gameController.CurrentSceneSlotGame.Slot.BetSet(_chosen[1]);
                break;

            case 4:

                _gameController.CurrentSceneSlotGame.Slot.LineSet(_parameters.CurrentSlotMachine.LineTable.Count - 1);
                _gameController.CurrentSceneSlotGame.Slot.BetSet(0);
                break;
        }

        _gameController.CurrentSceneSlotGame.UpdateUI();

        ClosePopup();
    }

    protected override void OnClosed()
    {
        base.OnClosed();
        JackpotPopup_BetButton.BetButtonClickedEvent -= OnBetButtonClicked;

        GameController.Instance.JackpotController.JackpotInGame.ShowJackpotPanel();
    }
}
