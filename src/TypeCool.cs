/// <summary>
/// Kind of a dog or prop; matching kinds raise happiness and pay.
/// </summary>
public enum TypeCool
{
    Cool,
    Derp,
    Normal
}
