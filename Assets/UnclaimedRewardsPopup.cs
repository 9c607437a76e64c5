/*
 * Lists the player's unclaimed quest rewards once data is ready. InitializeContent polls every 0.1
 * s until the quest chain refreshes or the active user has at least one unclaimed reward. Open
 * then builds one row per non-empty reward from the UnclaimedRewardItem template. If no rewards
 * are there, it closes and shows a quest-reset notice instead.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Dranolio.PanNavigation.Models;
using Assets.Dranolio.PanQuestSystem;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;
using View.Popups.UnclaimedRewards;

public class UnclaimedRewardsPopup : Assets.Dranolio.PanNavigation.Models.AsyncPopupView
{
    public GameObject UnclaimedRewardItem;
    public ScrollRect ScrollRect;

    private GameController _gameController
    {
        get { return GameController.Instance; }
    }
    /// <summary>
    /// Set by the wait in InitializeContent and read by Open, which shows rewards only when it is
    /// true.
    /// </summary>
    private bool _responseReceived = false;
    protected override IEnumerator InitializeContent()
    {
        yield return CoroutineController.Instance.StartChildCoroutine(base.InitializeContent());

        _responseReceived = false;
        // The handler unsubscribes itself, or is unsubscribed when rewards ended the wait, so each
        // open subscribes exactly once.
        _gameController.QuestController.ChainRefreshed += QuestControllerOnChainRefreshed;
        // There is no time limit: the wait ends only through the event or a non-empty reward list.
        while (!_responseReceived)
        {
            yield return new WaitForSeconds(0.1f);
            if (_gameController.ActiveUser.UnclaimedQuestRewards.Count > 0)
                _responseReceived = true;
        }
        _gameController.QuestController.ChainRefreshed -= QuestControllerOnChainRefreshed;
    }

    private void QuestControllerOnChainRefreshed()
    {
        _gameController.QuestController.ChainRefreshed -= QuestControllerOnChainRefreshed;
        _responseReceived = true;
    }

    protected override void Open(NavParams navParams)
    {
        if (_responseReceived && _gameController.ActiveUser.UnclaimedQuestRewards.Count > 0)
        {
            base.Open(navParams);
            // Rows of an earlier opening go, so sibling indices match UnclaimedQuestRewards again.
            for (var i = ScrollRect.content.childCount - 1; i >= 0; i--)
                if (ScrollRect.content.GetChild(i).gameObject != UnclaimedRewardItem) Destroy(ScrollRect.content.GetChild(i).gameObject);
            foreach (QuestReward item in _gameController.ActiveUser.UnclaimedQuestRewards)
            {
                if (item.IsEmpty())
                    continue;

                // The template stays in the content and is not destroyed above. Each copy is
                // activated and shows only the first entry of its reward's Rewards.
                var go = Instantiate(UnclaimedRewardItem, ScrollRect.content);
                go.GetComponent<UnclaimedRewardItem>().Reward = item.Rewards[0];
                go.SetActive(true);
            }
        }
        else
        {
            // Reached when no rewards are left to show. The notice's OK button closes the notice
            // and then all navigation content.
            ClosePopup();
            Nav.Popup.Register(new GeneralInfoParams()
            {
                Header = "QUEST TIMER HAS RESET",
                MainText = "Check new quests in a few seconds.",
                Button1Action =
                    () =>
                    {
                        Nav.Popup.ActivePopupView.ClosePopup();
                        Nav.Popup.Close(Assets.Dranolio.PanNavigation.Models.ContentType.Everything);
                    },
                Button1Text = "OK",
                IsCloseable = true
            });
        }
    }
}
