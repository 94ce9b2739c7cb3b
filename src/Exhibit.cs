/*
 * Holds one enclosure's dogs and props, their limits and count labels, and carries out purchases
 * sent from the additions menu. Prices come from static formulas that grow with purchases counted
 * in static state shared by every exhibit. A purchase checks funds, then the limit, deducts borks,
 * spawns a copy of the prefab and updates the label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using TMPro;

using System;

public class Exhibit : MonoBehaviour
{
    public int limitDogs, limitProps;

    [Space]
    [SerializeField] private Transform pointsCarrier;
    [SerializeField] private Transform floorTransform;

    [SerializeField] private TextMeshProUGUI dogsCountText;
    [SerializeField] private TextMeshProUGUI propsCountText;

    public List<Dog> dogs = new List<Dog>();
    public List<Prop> props = new List<Prop>();

    /// <summary>
    /// The sum of prop bonuses plus one; for example, bonuses 0.5 and 0.25 give 1.75.
    /// </summary>
    public float getMaximumHappinessMultiplier
    {
        get
        {
            float result = 1;
            foreach(Prop prop in props)
            {
                result += prop.maximumHapinessMultiplierBonus;
            }

            return result;
        }
    }

    public Vector3 getScale { 
        get { return floorTransform.localScale;}
    }

    /// <summary>
    /// Keyed by the prefab passed to BuyDog, not the spawned copy, so a prefab's price rises with
    /// every purchase of it in any exhibit.
    /// </summary>
    private static Dictionary<Dog, int> dogsOfTypeCount = new Dictionary<Dog, int>();
    private static int totalPropCount = 0;

    public static int GetDogPrice(Dog dog)
    {
        // Example: baseHappiness 2, quality index 1 and two earlier buys give 2 × 20 × 1.5625 =
        // 62.5, truncated to 62.
        return (int)(dog.baseHappiness * ((int)(dog.quality + 1) * 10) * Mathf.Pow(1.25f, (dogsOfTypeCount.ContainsKey(dog) ? dogsOfTypeCount[dog] : 0)));
    }

    public static int GetPropCost(Prop prop)
    {
        // Example: a bonus of 0.5 with no props bought yet costs 1.5 × 22 = 33; each later prop
        // bought in any exhibit raises the exponent by 0.04.
        return (int)((1+ prop.maximumHapinessMultiplierBonus) * Mathf.Pow(22, 1 + (totalPropCount * 0.04f)));
    }

    // Start is called before the first frame update
    void Start()
    {
        dogsCountText.text = $"Dogs: {dogs.Count}/{limitDogs}";
        propsCountText.text = $"Props: {props.Count}/{limitProps}";

    }

    public void OpenAdditionMenu()
    {
        AdditionsMenuHandler.instance.OpenAdditionsMenu(this);
    }

    public void BuyProp(Prop prop)
    {
        if (GameHandler.instance.getCurrentBorks < GetPropCost(prop)) {return; }
        if (props.Count == limitProps) { return; }

        GameHandler.instance.ModifyBorks(-GetPropCost(prop));

        // A random placement point is used and then destroyed, so it cannot be chosen for another
        // prop.
        var point = pointsCarrier.GetChild(UnityEngine.Random.Range(0, pointsCarrier.childCount));

        var newProp = Instantiate(prop.gameObject, this.transform);
        newProp.transform.position = point.position;
        newProp.transform.eulerAngles = point.eulerAngles;

        Destroy(point.gameObject);
        var propComponent = newProp.GetComponent<Prop>();
        props.Add(propComponent);

        propsCountText.text = $"Props: {props.Count}/{limitProps}";

        totalPropCount++;

        AdditionsMenuHandler.instance.RefreshButtons();

    }
    public void BuyDog(Dog dog)
    {
        if (GameHandler.instance.getCurrentBorks < GetDogPrice(dog)) { return; }
        if (dogs.Count == limitDogs) { return; }

        GameHandler.instance.ModifyBorks(-GetDogPrice(dog));

        var newDog = Instantiate(dog.gameObject, this.transform);
        newDog.transform.position = this.transform.position;

        var dogComponent = newDog.GetComponent<Dog>();
        dogComponent.ownerExhibit = this;
        dogs.Add(dogComponent);

        dogsCountText.text = $"Dogs: {dogs.Count}/{limitDogs}";

        if (dogsOfTypeCount.ContainsKey(dog))
        {
            dogsOfTypeCount[dog]++;
        }else
        {
            dogsOfTypeCount.Add(dog, 1);
        }

        SoundHandler.instance.PlayDogSound();

    }
}
