/*
 * Shows one dog in the shop list with its portrait, price, quality colour and type badge, and
 * forwards clicks to the additions menu. Dogs that GameHandler still lists as rewardable appear
 * darkened and cannot be clicked. Refresh re-runs the setup so the state and price follow later
 * changes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GUI_DogButton : MonoBehaviour
{
    [SerializeField] private Image dogPortrait;
    [SerializeField] private TextMeshProUGUI currencyCost;
    [SerializeField] private Image qualityFrame;
    [SerializeField] private Button button;

    [SerializeField] private Transform onLocked;
    [SerializeField] private Transform onUnlocked;

    [SerializeField] private Transform typeCoolTransform;
    [SerializeField] private Transform typeDerpTransform;
    [SerializeField] private Transform typeDefaultTransform;

    private Dog targetDog;

    public void DogButtonPressed()
    {
        AdditionsMenuHandler.instance.DogButtonPress(targetDog);
        // Rewritten after the press because a successful buy raises this dog's price; a failed buy
        // writes back the same number.
        currencyCost.text = $"{Exhibit.GetDogPrice(targetDog)}";
    }

    public void SetupDogButton(Dog dog)
    {
        dogPortrait.sprite = dog.portrait;
        targetDog = dog;

        // The locked path returns early and leaves the price text and type badges as they were.
        if (GameHandler.instance.getRewardableDogs.Contains(dog))
        {
            onLocked.gameObject.SetActive(true);
            onUnlocked.gameObject.SetActive(false);

            qualityFrame.color = Color.gray;
            dogPortrait.color = new Color(0.1f, 0.1f, 0.1f);
            button.interactable = false;

            return;
        }
        onLocked.gameObject.SetActive(false);
        onUnlocked.gameObject.SetActive(true);

        // Indexed by the quality enum's int value, so qualityColors needs an entry for each
        // quality.
        qualityFrame.color = GameHandler.instance.qualityColors[(int)dog.quality];
        currencyCost.text = $"{Exhibit.GetDogPrice(dog)}";

        // One badge is shown for each type; a value outside these three leaves the badges
        // unchanged.
        if (dog.typeCool == TypeCool.Cool) {
            typeCoolTransform.gameObject.SetActive(true);
            typeDefaultTransform.gameObject.SetActive(false);
            typeDerpTransform.gameObject.SetActive(false);
        }
        else if (dog.typeCool == TypeCool.Derp)
        {
            typeCoolTransform.gameObject.SetActive(false);
            typeDefaultTransform.gameObject.SetActive(false);
            typeDerpTransform.gameObject.SetActive(true);
        }
        else if(dog.typeCool == TypeCool.Normal)
        {
            typeCoolTransform.gameObject.SetActive(false);
            typeDefaultTransform.gameObject.SetActive(true);
            typeDerpTransform.gameObject.SetActive(false);
        }


        dogPortrait.color = Color.white;
        button.interactable = true;
    }
    public void Refresh()
    {
        SetupDogButton(targetDog);
    }
}
