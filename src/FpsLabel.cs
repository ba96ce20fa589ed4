using System;
using System.Collections;
using UnityEngine;


//A component that measures the average FPS over an update interval and stores it as a number and as text.
//The number of decimal places in the text is clamped between 0 and 10.
public class FpsLabel: MonoBehaviour
{
	
	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	
	public float theFrameRate;
    private float frequency = 0.5f;
	public string sFPS = String.Empty;
	public tk2dTextMesh TextFps;
	private int nbDecimal = 1;

	
	
	void Start()
	{
		StartCoroutine(FPS());
	}
	
	
	void Update()
	{
		// Adds the instant FPS for each frame, scaled by timeScale, so slow motion gives a lower
		// figure.
		accum += Time.timeScale / Time.deltaTime;
		++frames;
	}
	
	

	
	IEnumerator FPS()
	{
		while (true) {
			// Update the FPS
			float fps = accum / (float) frames;
			theFrameRate = fps;
			// At nbDecimal 1 the format is "f1", so 59.94 shows as "59.9".
			sFPS = fps.ToString("f" + Mathf.Clamp(nbDecimal, 0, 10));
			
			accum = 0.0F;
			frames = 0;
			
			// Averages over each 0.5 s window, then starts a new one.
			yield return new WaitForSeconds(frequency);
		}
		
	}
}
