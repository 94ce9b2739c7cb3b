using UnityEngine;
    
/// <summary>
/// Purchasable prop data; the bonus scales dog happiness and prop price.
/// </summary>
public class Prop : MonoBehaviour
{

    public Sprite portrait;

    public Quality quality;

    public string propName = "Proppo";

    [Space]
    public float maximumHapinessMultiplierBonus;

    public TypeCool typeCool;



    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
