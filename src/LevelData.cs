/*
 * Holds per-level settings with no behaviour. The diamonds and starTime arrays start as three
 * zeros each.
 */
using UnityEngine;

public class LevelData : MonoBehaviour
{
		public int subLevels;
		public LevelDir direction;
		public float offsetX;
		public float offsetY;
		public float ballY;
		public float ballSpeed = 3.0f;
		public int ballColor;
		public bool isLoop;
		public bool deadLine;

		public int[] diamonds = new int[3];
		public float[] starTime = new float[3];
		public int moonStone;
		public int crystal;
}
