/*
 * Shakes a camera while the static isShake flag is set. The camera's viewport origin jitters by up
 * to shakeDelta for shakeTime seconds, then the full viewport is restored and the flag is cleared.
 */
using System;
using UnityEngine;

public class ScreenShake : MonoBehaviour 
{
	public static bool isShake = false;
	public float shakeDelta = 0.01f;
	public float shakeTime = 0.5f;
	private const float initFrameTime = 0.03f;
	private const float fps = 20;
	public Camera cam;
	private float timer;
	private float frameTime;
	
	private void Start()
	{
		timer = shakeTime;
		frameTime = initFrameTime;
	}
	
	private void Update()
	{
		if(isShake && timer>0)
		{
			timer -= Time.deltaTime;
			if(timer<=0)
			{				
				cam.rect = new Rect(0,0,1,1);				
				isShake = false;
				timer = shakeTime;
				frameTime = initFrameTime;
			}
			else
			{
				frameTime += Time.deltaTime;
				// New offsets are picked roughly every 0.05 seconds; starting frameTime at 0.03
				// makes the first one come after about 0.02 seconds.
				if(frameTime > 0.05)
				{
					frameTime = 0;
					
					cam.rect = new Rect(shakeDelta*(-1.0f+2.0f*UnityEngine.Random.value), shakeDelta*(-1.0f+2.0f*UnityEngine.Random.value), 1, 1);
					
				}
				
			}
			
		}
	}
}
