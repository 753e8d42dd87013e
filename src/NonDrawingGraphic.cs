using UnityEngine.UI;

/// <summary>
/// Invisible Graphic that still takes pointer raycasts, so a button area needs no image.
/// </summary>
public class NonDrawingGraphic : Graphic
{
}
