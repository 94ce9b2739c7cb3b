/*
 * Drives one placed dog: it wanders to random points on its exhibit's floor and loses one unit of
 * happiness per second. Once happiness is empty it shows a pet button. Pet runs a coroutine that
 * plays a short animation, refills happiness, pays borks through GameHandler and briefly speeds
 * the dog up. The happiness ceiling and the payout are recomputed from ownerExhibit's current
 * lists on every read, so ownerExhibit must be set before Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using TMPro;

public class Dog : MonoBehaviour
{

    public Sprite portrait;

    public Quality quality;
    public TypeCool typeCool;

    public string dogName = "Doggo";

    [Space]
    [SerializeField] private Vector2 navigationIntervals = new Vector2(2, 10);

    [Space]
    public float baseHappiness = 2;
    public float borkGainMultiplier = 1;

    [SerializeField] private Image happinessImage;
    [SerializeField] private Transform happinessCarrier;
    [SerializeField] private Transform petButton;
    [SerializeField] private Transform petAnimation;
    [SerializeField] private Animator borksGainAnimation;
    [SerializeField] private TextMeshProUGUI borksGainText;
    [SerializeField] private Transform directionRotator;
    [SerializeField] private Transform guiCanvas;

    public Exhibit ownerExhibit;

    private Animator dogAnimator;
    private NavMeshAgent navAgent;

    private float currentHappiness;
    private float nextMovementOrder;

    private Vector3 guiCanvasOffset;

    /// <summary>
    /// The payout is baseHappiness times (1 + bonus) for each prop, times 1 plus 0.15 for each
    /// exhibit dog sharing this typeCool (this dog included once BuyDog has listed it) and 0.1 for
    /// each other dog, truncated to int. Example: base 2, one prop at 0.5 and two same-type dogs
    /// give 2 × 1.5 × 1.3 = 3.9, which becomes 3.
    /// </summary>
    private int borksGainAmount
    {
        get
        {
            float result = baseHappiness;
            foreach (Prop prop in ownerExhibit.props)
            {
                result *= 1 + prop.maximumHapinessMultiplierBonus;
            }

            var typeCoolBonus = 1f;

            foreach(Dog dog in ownerExhibit.dogs)
            {
                if(typeCool == dog.typeCool) { typeCoolBonus += 0.15f; }
                else { typeCoolBonus += 0.1f; }
            }
            result *= typeCoolBonus;

            return ((int)result);
        }
    }
    /// <summary>
    /// The happiness ceiling: each prop multiplies it by 1 + bonus, and the bonus is raised by half
    /// when the prop's typeCool matches. Example: base 2 with a matching 0.5 prop gives 2 × 1.75 =
    /// 3.5 seconds of happiness.
    /// </summary>
    private float maxHappiness
    {
        get
        {
            float result = baseHappiness;
            foreach (Prop prop in ownerExhibit.props)
            {
                float bonus = prop.maximumHapinessMultiplierBonus;
                if (typeCool == prop.typeCool) bonus *= 1.5f;
                bonus += 1;
                result *= bonus;
                
            }

            return result;
        }
    }


    // Start is called before the first frame update
    private void Start()
    {
        navAgent = GetComponent<NavMeshAgent>();
        navAgent.Warp(transform.position);
        dogAnimator = GetComponent<Animator>();
        currentHappiness = maxHappiness;

        happinessCarrier.gameObject.SetActive(true);

        guiCanvasOffset = guiCanvas.localPosition;
        // Reparented to the dog's parent so the canvas no longer inherits the dog's rotation;
        // Update places it at the saved offset every frame.
        guiCanvas.parent = transform.parent;

    }

    // Update is called once per frame
    private void Update()
    {
        HandleHappiness();
        HandleMovement();

        guiCanvas.position = transform.position + guiCanvasOffset;
    }


    private void HandleMovement()
    {

        if (Time.time > nextMovementOrder)
        {
            nextMovementOrder = Time.time + Random.Range(navigationIntervals.x, navigationIntervals.y);
            Vector3 destination = ownerExhibit.transform.position;
            // The offsets span plus or minus half the floor's X and Z scale around the exhibit's
            // position.
            destination += new Vector3(-ownerExhibit.getScale.x / 2 + Random.Range(0, ownerExhibit.getScale.x), 0, -ownerExhibit.getScale.z / 2 + Random.Range(0, ownerExhibit.getScale.z));
            destination += Vector3.up * 0.1f;
            navAgent.SetDestination(destination);
        }

        dogAnimator.SetFloat("Movement Speed", navAgent.velocity.magnitude);
    }
    private void HandleHappiness()
    {
        // Once happiness is empty, decay stops and the pet button stays until Pet refills it.
        if (currentHappiness <= 0) return;

        currentHappiness = Mathf.Max(currentHappiness - Time.deltaTime, 0);
        happinessImage.fillAmount = currentHappiness / maxHappiness;
        dogAnimator.SetFloat("Happiness", happinessImage.fillAmount);

        // Exact zero is reachable because Mathf.Max clamps the decrement.
        if(currentHappiness == 0)
        {
            happinessCarrier.gameObject.SetActive(false);
            petButton.gameObject.SetActive(true);
        }
    }
    public void Pet()
    {
        StartCoroutine(PetHandler());
    }
    private IEnumerator PetHandler()
    {
        petAnimation.gameObject.SetActive(true);
        petButton.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.75f);

        SoundHandler.instance.PlayDogSound();
        petAnimation.gameObject.SetActive(false);
        happinessCarrier.gameObject.SetActive(true);


        currentHappiness = maxHappiness;

        var borkAmount = borksGainAmount;
        borksGainText.text = $"{borkAmount}";

        borksGainAnimation.gameObject.SetActive(true);
        borksGainAnimation.Play("Borks Gain", 0, 0);

        GameHandler.instance.ModifyBorks(borkAmount);
        // Setting the order time to now makes HandleMovement choose a new destination on the next
        // frame, and the dog runs at +2 speed for 1.5 seconds.
        nextMovementOrder = Time.time;
        navAgent.speed += 2;
        yield return new WaitForSeconds(1.5f);
        navAgent.speed -= 2;
    }

}
