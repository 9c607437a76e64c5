/*
 * Buys the piggy bank with a critical POST to the purchase URL. When the response arrives, it
 * parses the JSON as a PurchasePiggyBankResponseDTO, sets the player's gold to the returned budget
 * and makes the stored button interactable again.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Model;
using BestHTTP;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class PiggyBankController : MonoBehaviour
{
    private GameController _gameController;
    private Button _tempButton;
    public double PiggyBankConstant = 0.00;

    private void Start()
    {
        _gameController = GameController.Instance;
    }

    public void PurchasePiggyBank(Button b)
    {
        // Held for the response callback; a later call before the response arrives replaces it.
        _tempButton = b;
        var request = new PanHTTPRequest(
            new System.Uri(ConnectionController.PurchasePiggyBankUrl), HTTPMethods.Post,
            OnPurchasePiggyBankRequest);
        request.SendRequest(PanRequestTypes.Critical);
    }

    private void OnPurchasePiggyBankRequest(HTTPRequest originalrequest, HTTPResponse response)
    {
        var responseDto = JsonMapper.ToObject<PurchasePiggyBankResponseDTO>(response.DataAsText);
        _gameController.SetGold(responseDto.budget);
        _tempButton.interactable = true;
    }
}
