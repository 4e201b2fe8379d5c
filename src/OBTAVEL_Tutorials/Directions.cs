namespace OBTAVEL_Tutorials
{
    /// <summary>
    /// Where a Point finger points.
    /// </summary>
    public enum Directions
    {
        Up,
        Down,
        Left,
        Right
    }
}
