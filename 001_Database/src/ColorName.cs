    /// <summary>
    /// Named colours with fixed codes from 0 (Red) to 4 (Blue).
    /// </summary>
    public enum ColorName
    {
        Red = 0,
        Black = 1,
        White = 2,
        Green = 3,
        Blue =4,
    }
