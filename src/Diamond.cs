/*
 * Holds one public integer named color and has no behaviour.
 */
using UnityEngine;

public class Diamond : MonoBehaviour
{
    public int color;
}
