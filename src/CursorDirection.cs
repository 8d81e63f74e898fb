/// <summary>
/// Names no direction or one of four: up, down, right, left.
/// </summary>
public enum CursorDirection
{
    NONE,
    UP,
    DOWN,
    RIGHT,
    LEFT
}
