/// <summary>
/// Blue owns castles[0] on the left, Red castles[1] on the right.
/// </summary>
public enum Team
{
    Blue,
    Red
}
