// The game's pause-aware clocks: deltaTime follows Time.deltaTime (0 while Time.timeScale is 0), realDeltaTime the unscaled frame time.
using UnityEngine;

public static class TimerController
{
	static int lastFrame;
	static float lastRealtime;
	static float realDelta;

	public static float deltaTime
	{
		get { return Time.deltaTime; }
	}

	// average real time of the frames since it was last read, so it keeps running while the game is paused
	public static float realDeltaTime
	{
		get
		{
			int frame = Time.frameCount;
			if (frame > lastFrame)
			{
				realDelta = (Time.realtimeSinceStartup - lastRealtime) / (frame - lastFrame);
				lastFrame = frame;
				lastRealtime = Time.realtimeSinceStartup;
			}
			else if (frame < lastFrame)
			{
				lastFrame = frame;
				lastRealtime = Time.realtimeSinceStartup;
			}
			return realDelta;
		}
	}
}
