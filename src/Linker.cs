/*
 * Holds the oldLines and newLines object arrays, with no behaviour.
 */
using UnityEngine;

public class Linker : MonoBehaviour {
	public GameObject[] oldLines;
	public GameObject[] newLines;
	
	public Linker() {
	}
}
