/// <summary>
/// Lane index 0 to 2 as z_Castle counts them; z_Unit maps them to topLine, middleLine and bottomLine.
/// </summary>
public enum Lane
{
    Top,
    Middle,
    Bottom
}
