/*
 * Shows one prop in the shop list with its portrait, price, quality colour and type badge, and
 * forwards clicks to the additions menu. Props that GameHandler still lists as rewardable appear
 * darkened and cannot be clicked. Refresh re-runs the setup so the state and price follow
 * purchases.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class GUI_PropButton : MonoBehaviour
{
    [SerializeField] private Image propPortrait;
    [SerializeField] private TextMeshProUGUI currencyCost;
    [SerializeField] private Image qualityFrame;
    [SerializeField] private Button button;

    [SerializeField] private Transform onLocked;
    [SerializeField] private Transform onUnlocked;

    private Prop targetProp;

    [SerializeField] private Transform typeCoolTransform;
    [SerializeField] private Transform typeDerpTransform;
    [SerializeField] private Transform typeDefaultTransform;

    public void PropButtonPressed()
    {
        // The price text is not updated here; every prop's cost rises with the shared purchase
        // count, so a successful BuyProp redraws all buttons through RefreshButtons.
        AdditionsMenuHandler.instance.PropButtonPressed(targetProp);
    }

    public void SetupPropButton(Prop prop)
    {
        propPortrait.sprite = prop.portrait;
        targetProp = prop;

        // The locked path returns early and keeps the previous price text and badges.
        if (GameHandler.instance.getRewardableProps.Contains(prop))
        {
            onLocked.gameObject.SetActive(true);
            onUnlocked.gameObject.SetActive(false);

            qualityFrame.color = Color.gray;
            propPortrait.color = new Color(0.1f, 0.1f, 0.1f);
            button.interactable = false;
            
            return;
        }
        onLocked.gameObject.SetActive(false);
        onUnlocked.gameObject.SetActive(true);

        currencyCost.text = $"{Exhibit.GetPropCost(prop)}";

        // One badge is shown for each type; a type outside these three leaves the badges as they
        // were.
        if (prop.typeCool == TypeCool.Cool)
        {
            typeCoolTransform.gameObject.SetActive(true);
            typeDefaultTransform.gameObject.SetActive(false);
            typeDerpTransform.gameObject.SetActive(false);
        }
        else if (prop.typeCool == TypeCool.Derp)
        {
            typeCoolTransform.gameObject.SetActive(false);
            typeDefaultTransform.gameObject.SetActive(false);
            typeDerpTransform.gameObject.SetActive(true);
        }
        else if (prop.typeCool == TypeCool.Normal)
        {
            typeCoolTransform.gameObject.SetActive(false);
            typeDefaultTransform.gameObject.SetActive(true);
            typeDerpTransform.gameObject.SetActive(false);
        }
        // qualityColors is indexed by the quality enum's int value.
        qualityFrame.color = GameHandler.instance.qualityColors[(int)prop.quality];
        propPortrait.color = Color.white;
        button.interactable = true;
    }
    public void Refresh()
    {
        SetupPropButton(targetProp);
    }
}
