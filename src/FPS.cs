/*
 * Averages frames over one-second windows of unscaled time and shows the rate as a label that
 * slides in from the right screen edge when GUIController.fpsCounter is on.
 */
using UnityEngine;

public class FPS : MonoBehaviour{
	private float timetorender;
	static float fps = 30f;
	float relativeposition;
	int frames;
	float interval = 1f;
	
	void Update()
	{
		interval -= Time.unscaledDeltaTime;
		timetorender += Time.unscaledDeltaTime;
		frames ++;
		relativeposition = Mathf.Lerp(relativeposition, GUIController.fpsCounter ? 1f : 0f, Time.unscaledDeltaTime * 5f);
		while(interval <= 0f){
			if(frames > 0) fps = frames / timetorender;
			interval += 1f;
			timetorender = 0;
			frames = 0;
		}
	}
	void OnGUI(){
		GUIController gUICont = GetComponent<GUIController>();
		if(gUICont){
			int H = Screen.height, W = Screen.width;
			gUICont.mainStyle.font = gUICont.font[1];
			gUICont.mainStyle.fontSize = H/40;
			// The label's x is W + H/6 (off screen) at relativeposition 0 and W - H/6 (fully
			// visible) at 1.
			gUICont.DrawMenuButton(-1, new Rect (W + H/6 - (H/6)*(relativeposition*2), H/100, H/6, H/32), 0, "FPS " + fps.ToString("F1"), TextAnchor.MiddleLeft, 0, false);
		}
	}
}
