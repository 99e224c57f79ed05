using UnityEngine;

/// <summary>
/// A coloured piece: a ball, a dot or an obstacle part. Colour numbers start at 1, and
/// ballSprites[color - 1] is the sprite shown for a colour.
/// </summary>
public class Segment : MonoBehaviour
{
    /// <summary>
    /// The colour numbers by name: red, green and blue are the three ball colours, black matches
    /// no ball.
    /// </summary>
    public class Color
    {
        public const int Red = 1;
        public const int Green = 2;
        public const int Blue = 3;
        public const int Black = 4;
    }

    public int color;
    public Sprite[] ballSprites;

    public void SetColor(int value)
    {
        color = value;
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr != null && value >= 1 && value <= ballSprites.Length)
        {
            sr.sprite = ballSprites[value - 1];
        }
    }
}
