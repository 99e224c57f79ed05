/*
 * Holds three sprite arrays assigned in the inspector, with no behavior.
 */
using UnityEngine;

public class BallHaloSprites : MonoBehaviour {

    public Sprite[] sprites1;
    public Sprite[] sprites2;
    public Sprite[] sprites3;
}
