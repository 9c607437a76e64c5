/*
 * Drives one chest in the quest chain box through three states: closed, ready to claim and open.
 * SetButton picks the state from a ChainProgress, attaches the caller's claim callback to the
 * button and keeps the chain in _associatedChain. ClaimRequestCallback handles the claim result.
 * On success it marks the chain claimed, plays the opening animation and then swaps the current
 * popup for one naming the first reward. It removes itself from the quest controller's
 * QuestRewardClaimed event unconditionally, so it handles at most one result per subscription.
 */
using Assets.Dranolio.PanNavigation.Models;
using Assets.Dranolio.PanQuestSystem;
using Assets.Scripts.Controllers;
using ParticlePlayground;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents chest elements in quest chain box.
/// </summary>
public class QuestChestController : MonoBehaviour
{
    public GameObject ChestClosed;

    public GameObject ChestOpen;

    public Button ClaimButton;

    public Image ChestCompletedImageOk;

    public Image ChestShining;

    public PlaygroundParticlesC ChestOpenParticle;

    public AudioClip ChestClaimAudioClip;

    /// <summary>
    /// Set by SetButton for unclaimed chains and cleared by SetClosed. It is read for the reward
    /// text and to mark the chain claimed.
    /// </summary>
    private ChainProgress _associatedChain;

    /// <summary>
    /// Endless shake tween on the closed chest, and null when none is running. This stops a second
    /// shake from stacking and lets the opening animation cancel it.
    /// </summary>
    private LTDescr _rotateChestTween;

    public void SetOpen()
    {
        this.ChestClosed.SetActive(false);
        this.ChestOpen.SetActive(true);
        this.ChestCompletedImageOk.gameObject.SetActive(true);
        this.ChestShining.gameObject.SetActive(false);
    }

    public void SetClosed()
    {
        this.ChestOpen.SetActive(false);
        this.ChestClosed.SetActive(true);
        this.ChestCompletedImageOk.gameObject.SetActive(false);
        // Clearing listeners and the chain here means that calling SetButton again does not stack
        // claim callbacks on the button.
        this.ClaimButton.onClick.RemoveAllListeners();
        this.ClaimButton.enabled = false;
        this._associatedChain = null;
    }

    public void SetButton(ChainProgress cp, UnityEngine.Events.UnityAction claimCallback)
    {
        if (cp.IsClaimed)
        {
            this.SetOpen();
        }
        else
        {
            // A completed chain shows the closed chest shaking with its button enabled. An
            // incomplete chain shows it closed with the button disabled, though the callback is
            // still attached.
            this.SetClosed();
            this.ClaimButton.enabled = cp.IsCompleted();
            if (cp.IsCompleted())
            {
                this.PlayUnopenedChestAnimation();
            }
            this.ClaimButton.onClick.AddListener(claimCallback);
            this._associatedChain = cp;
        }
    }

    private string GetRewardString(QuestReward.QuestRewardItem item)
    {
        // MinifyLong shortens the amount. A reward type not listed below yields just the amount
        // and a trailing space.
        string val = Assets.Scripts.SlotExtraUtils.MinifyLong(item.Amount) + " ";
        switch (item.RewardType)
        {
            case QuestRewardType.Coin:
                val += "coins";
                break;
            case QuestRewardType.ExtraSpin:
                val += "extra spins";
                break;
            case QuestRewardType.StatusPoint:
                val += "status points";
                break;
            case QuestRewardType.Xp:
                val += "experience points";
                break;
        }

        return val;
    }

    /// <summary>
    /// Opens the chest and shows a prompt about the reward when the claim request succeeded.
    /// </summary>
    public void ClaimRequestCallback(bool success, bool unclaimed)
    {
        if (success)
        {

            // SetOpen runs first; the animation then makes the closed chest visible again and
            // cross-fades it to the open one.
            this.SetOpen();
            this.PlayChestOpeningAnimation(() =>
            {
                Nav.Popup.CloseAndDo(() =>
                {
                    // Only the first reward item appears in the text. The CloseCallback registers
                    // the daily quest popup once this info popup closes.
                    Nav.Popup.Register(
                        new GeneralInfoParams()
                        {
                            Header = "CLAIMED CHEST REWARD",
                            MainText = "You have won " + GetRewardString(_associatedChain.Reward.Rewards[0]),
                            Button1Text = "OK",
                            Button1Action = () =>
                            {
                                Nav.Popup.Close();
                            },
                            CloseCallback = (b) =>
                            {
                                Nav.Popup.Register(
                                    new DailyQuestParams()
                                    );
                            }
                        });
                });
            });
            if (this.ChestClaimAudioClip != null)
            {
                AudioController.Instance.PlayAudioClip(AudioClipType.Effect, ChestClaimAudioClip);
            }

            if (_associatedChain != null)
            {
                _associatedChain.IsClaimed = true;
            }
        }

        GameController.Instance.QuestController.QuestRewardClaimed -= this.ClaimRequestCallback;
    }

    private void PlayUnopenedChestAnimation()
    {
        if (this._rotateChestTween == null)
        {
            // Swings the closed chest between 5 and -5 degrees every 0.1 s forever. The shine
            // pulses its alpha between 170/255 and 100/255 over 1 s.
            this._rotateChestTween = LeanTween.rotateZ(this.ChestClosed.gameObject, -5f, .1f).setFrom(5f).setRepeat(-1).setLoopPingPong();
            LeanTween.value(ChestShining.gameObject, (i) => { this.ChestShining.color = new Color(1, 1, 1, i / 255f); }, 100, 170, 1f).setFrom(170).setRepeat(-1).setLoopPingPong().setOnComplete(() => { this._rotateChestTween = null; });
        }
        this.ChestShining.gameObject.SetActive(true);
    }

    private void PlayChestOpeningAnimation(System.Action finishCallback)
    {
        if (this._rotateChestTween != null)
        {
            LeanTween.cancel(this._rotateChestTween.id);
            this._rotateChestTween = null;
        }

        this.ChestClosed.SetActive(true);
        this.ChestOpen.SetActive(false);
        ChestClosed.transform.rotation = Quaternion.identity;
        this.ChestClosed.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        this.ChestCompletedImageOk.gameObject.SetActive(true);
        this.ChestCompletedImageOk.transform.localScale = Vector3.one;
        // The checkmark starts invisible at full size, then shrinks to 0.3 over 0.5 s while fading
        // in over 0.3 s. The chest swap waits for that fade to finish.
        this.ChestCompletedImageOk.color = new Color(1f, 1f, 1f, 0f);
        LeanTween.scale(this.ChestCompletedImageOk.gameObject, 0.3f * Vector3.one, .5f);
        LeanTween.value(ChestCompletedImageOk.gameObject, (i) => { this.ChestCompletedImageOk.color = new Color(1, 1, 1, i / 255f); }, 0, 255, .3f).setOnComplete(() =>
        {
            this.ChestOpenParticle.emit = true;
            this.ChestOpen.SetActive(true);
            this.ChestOpen.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);

            // Both fades run together over 0.5 s. Only the fade-out's completion restores the
            // closed image and calls finishCallback; the particles stop after 1 s.
            LeanTween.value(this.ChestClosed.gameObject, (i) => { this.ChestClosed.GetComponent<Image>().color = new Color(1, 1, 1, i / 255f); }, 255, 0, .5f).setOnComplete(() =>
            {
                this.ChestClosed.SetActive(false);
                this.ChestClosed.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                finishCallback();
            });
            LeanTween.value(this.ChestOpen.gameObject, (i) => { this.ChestOpen.GetComponent<Image>().color = new Color(1, 1, 1, i / 255f); }, 0, 255, .5f);
            GameController.Instance.DoAfterGivenTime(1f, () => { this.ChestOpenParticle.emit = false; });
        });
    }
}
