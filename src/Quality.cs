/// <summary>
/// Rarity of a dog or prop; its value indexes GameHandler.qualityColors.
/// </summary>
public enum Quality
{
    Common,
    Rare,
    Epic,
    Legendary
}
