/*
 * Sells a locked area: a press pays the price in borks, activates enablesTarget and hides this
 * unlocker.
 */
using TMPro;
using UnityEngine;

public class ExhibitUnlocker : MonoBehaviour
{
    public int price = 200;

    [SerializeField] private Transform enablesTarget;

    [SerializeField] private TextMeshProUGUI priceText;

    private void Start()
    {
        priceText.text = $"{price}";
    }
    public void PurchaseExhibit()
    {
        // The click sound plays even when funds are short.
        SoundHandler.instance.PlayButton();
        if (GameHandler.instance.getCurrentBorks < price)
        {
            return;
        }

        GameHandler.instance.ModifyBorks(-price);

        enablesTarget.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }
}
