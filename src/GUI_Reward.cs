/*
 * Fills one reward card with a dog's or prop's portrait, name, quality label and quality colour,
 * or blanks the card when given null.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GUI_Reward : MonoBehaviour
{
    [SerializeField] private Image portrait;
    [SerializeField] private TextMeshProUGUI nameText;
    [SerializeField] private TextMeshProUGUI qualityText;
    [SerializeField] private Image qualityFrame;
    [SerializeField] private Image qualityGlow;

    public void SetupRewardDog(Dog dog)
    {
        // A null entry hides the portrait and glow and turns the frame grey.
        if(dog == null)
        {
            portrait.gameObject.SetActive(false);
            nameText.text = "";
            qualityText.text = "";
            qualityFrame.color = Color.gray;
            qualityGlow.gameObject.SetActive(false);
            return;
        }
        // The portrait and glow are not activated here; they stay as the null path or the scene
        // left them.
        portrait.sprite = dog.portrait;
        nameText.text = $"{dog.dogName}";
        qualityText.text = $"{dog.quality}";
        // The frame and the glow both take the colour at the quality enum's int index in
        // qualityColors.
        qualityFrame.color = GameHandler.instance.qualityColors[(int)dog.quality];
        qualityGlow.color = GameHandler.instance.qualityColors[(int)dog.quality];

    }

    public void SetupRewardProp(Prop prop)
    {
        if (prop == null)
        {
            portrait.gameObject.SetActive(false);
            nameText.text = "";
            qualityText.text = "";
            qualityFrame.color = Color.gray;
            qualityGlow.gameObject.SetActive(false);
            return;
        }
        portrait.sprite = prop.portrait;
        nameText.text = $"{prop.propName}";
        qualityText.text = $"{prop.quality}";
        qualityFrame.color = GameHandler.instance.qualityColors[(int)prop.quality];
        // Same colour lookup as for dogs, so the prop's quality must also index qualityColors.
        qualityGlow.color = GameHandler.instance.qualityColors[(int)prop.quality];
    }
}
