/*
 * Builds the shop's dog and prop buttons once at startup and routes their presses to the exhibit
 * that last opened the menu. Start clones a template button for each entry from GameHandler, then
 * destroys the template. RefreshButtons re-runs every button's setup so prices and locked states
 * follow purchases.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AdditionsMenuHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it is null for any caller that runs before this object's Start.
    /// </summary>
    public static AdditionsMenuHandler instance;

    [SerializeField] private Transform carrier;
    private List<GUI_DogButton> dogButtons = new List<GUI_DogButton>();
    [SerializeField] private GUI_DogButton sampleDogButton;

    private List<GUI_PropButton> propsButtons = new List<GUI_PropButton>();
    [SerializeField] private GUI_PropButton samplePropButton;
    private Exhibit targetExhibit;


    // Start is called before the first frame update
    private void Start()
    {
        instance = this;
        // Clones share the template's parent so they land in the same layout, and the template is
        // destroyed only after the loop that copies it.
        foreach( Dog dog in GameHandler.instance.getAllDogs.ToArray())
        {
            var dogButton = Instantiate(sampleDogButton.gameObject, sampleDogButton.transform.parent).GetComponent<GUI_DogButton>();
            dogButton.SetupDogButton(dog);
            dogButtons.Add(dogButton);
        }

        Destroy(sampleDogButton.gameObject);

        foreach (Prop prop in GameHandler.instance.getAllProps.ToArray())
        {
            var propButton = Instantiate(samplePropButton.gameObject, samplePropButton.transform.parent).GetComponent<GUI_PropButton>();
            propButton.SetupPropButton(prop);
            propsButtons.Add(propButton);
        }

        Destroy(samplePropButton.gameObject);
    }

    public void RefreshButtons()
    {
        foreach(var button in dogButtons)
        {
            button.Refresh();
        }

        foreach(var button in propsButtons)
        {
            button.Refresh();
        }
    }

    public void DogButtonPress(Dog dog)
    {
        // This stays null until OpenAdditionsMenu runs, so early presses do nothing, not even a
        // sound.
        if (targetExhibit == null) return;
        SoundHandler.instance.PlayButton();
        targetExhibit.BuyDog(dog);
    }
    public void PropButtonPressed(Prop prop)
    {
        if (targetExhibit == null) return;
        SoundHandler.instance.PlayButton();
        targetExhibit.BuyProp(prop);
    }

    public void OpenAdditionsMenu(Exhibit exhibit)
    {
        targetExhibit = exhibit;
        SoundHandler.instance.PlayButton();
        carrier.gameObject.SetActive(true);
    }
    
}
