// Replaces the ex2D 1.x sprite plugin (exDev): planes, sprites, sprite fonts, borders, sprite animations as MonoBehaviours with plain state (no mesh is built).
using System.Collections.Generic;
using UnityEngine;

public class exAtlas : Object
{
}

public class exGUIBorder : Object
{
	public string textureGUID = "";
}

public class exSpriteAnimClip : Object
{
	[System.Serializable]
	public class FrameInfo
	{
		public exAtlas atlas;
		public int index = -1;
	}

	// an event: the named method is sent to the animation's object when the clip reaches its time
	[System.Serializable]
	public class EventInfo
	{
		public float time;
		public string methodName;
	}

	public List<FrameInfo> frameInfos = new List<FrameInfo>();
	public List<EventInfo> eventInfos = new List<EventInfo>();
	public float length = 1f;
	public bool loop;
}

public class exPlane : MonoBehaviour
{
	public float width = 1f;
	public float height = 1f;
	[System.NonSerialized] public int commitCount;

	// ex2D rebuilds the mesh from width/height here; the stand-in only counts the commits.
	public virtual void Commit()
	{
		commitCount++;
	}
}

public class exSpriteBase : exPlane
{
	public Vector2 scale = new Vector2(1f, 1f);
}

public class exSprite : exSpriteBase
{
	public exAtlas atlas;
	public int index = -1;
	public Color color = Color.white;

	public void SetSprite(exAtlas _atlas, int _index)
	{
		SetSprite(_atlas, _index, false);
	}

	/// <summary>
	/// The third argument is ignored and only the atlas and index fields change here, unlike ex2D,
	/// whose sprite also records the texture-offset choice and updates its mesh for the new image.
	/// </summary>
	public void SetSprite(exAtlas _atlas, int _index, bool _useTextureOffset)
	{
		atlas = _atlas;
		index = _index;
	}
}

public class exSpriteFont : exSpriteBase
{
	public string text = "";
	public Color topColor = Color.white;
	public Color botColor = Color.white;
	public bool useOutline;
	public float outlineWidth = 1f;
	public Color outlineColor = Color.black;
	public bool useShadow;
	public Color shadowColor = Color.black;
}

public class exSpriteBorder : exSpriteBase
{
	public exGUIBorder guiBorder;
	public exAtlas atlas;
	public int index = -1;
	public Color color = Color.white;

	public void SetBorder(exGUIBorder _guiBorder, exAtlas _atlas, int _index)
	{
		guiBorder = _guiBorder;
		atlas = _atlas;
		index = _index;
	}
}

// Places its object at a viewport point of the main camera.
public class exViewportPosition : MonoBehaviour
{
	public float x;
	public float y;

	void LateUpdate()
	{
		Camera cam = Camera.main;
		if (cam == null) return;
		Vector3 p = transform.position;
		Vector3 w = cam.ViewportToWorldPoint(new Vector3(x, y, p.z - cam.transform.position.z));
		transform.position = new Vector3(w.x, w.y, p.z);
	}
}

public class exSpriteAnimation : MonoBehaviour
{
	public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();
	public exSpriteAnimClip defaultAnimation;
	public bool playAutomatically;
	public float speed = 1f;

	exSpriteAnimClip curClip;
	float curTime;
	bool playing, paused;

	void Start()
	{
		if (playAutomatically) PlayDefault();
	}

	exSpriteAnimClip Find(string _name)
	{
		foreach (exSpriteAnimClip clip in animations)
			if (clip != null && clip.name == _name) return clip;
		if (defaultAnimation != null && defaultAnimation.name == _name) return defaultAnimation;
		return null;
	}

	public void Play(string _name)
	{
		exSpriteAnimClip clip = Find(_name);
		if (clip == null) return;
		curClip = clip;
		curTime = 0f;
		playing = true;
		paused = false;
		ShowFrame(0);
	}

	public void PlayDefault()
	{
		if (defaultAnimation != null) Play(defaultAnimation.name);
	}

	public void Stop()
	{
		playing = false;
		paused = false;
		curTime = 0f;
	}

	public void Pause()
	{
		if (playing) paused = true;
	}

	public bool IsPlaying(string _name)
	{
		return playing && !paused && curClip != null && (string.IsNullOrEmpty(_name) || curClip.name == _name);
	}

	// Shows one frame of the named clip and stops there.
	public void SetFrame(string _name, int _frame)
	{
		exSpriteAnimClip clip = Find(_name);
		if (clip == null) return;
		curClip = clip;
		playing = false;
		paused = false;
		int n = clip.frameInfos.Count;
		curTime = n > 0 ? clip.length * _frame / n : 0f;
		ShowFrame(_frame);
	}

	void ShowFrame(int _frame)
	{
		if (_frame < 0 || _frame >= curClip.frameInfos.Count) return;
		exSprite sprite = GetComponent(typeof(exSprite)) as exSprite;
		exSpriteAnimClip.FrameInfo fi = curClip.frameInfos[_frame];
		if (sprite != null) sprite.SetSprite(fi.atlas, fi.index);
	}

	void Update()
	{
		if (!playing || paused || curClip == null) return;
		exSpriteAnimClip clip = curClip;
		float from = curTime;
		curTime += Time.deltaTime * speed;
		float len = Mathf.Max(curClip.length, 0.0001f);
		foreach (exSpriteAnimClip.EventInfo e in clip.eventInfos.ToArray())
			if (e.time >= from && e.time < curTime || clip.loop && e.time + len >= from && e.time + len < curTime) gameObject.SendMessage(e.methodName, SendMessageOptions.DontRequireReceiver);
		if (curClip != clip || !playing) return;
		if (curTime >= len)
		{
			if (curClip.loop) curTime %= len;
			else { curTime = len; playing = false; }
		}
		int n = curClip.frameInfos.Count;
		if (n > 0) ShowFrame(Mathf.Min(n - 1, (int)(curTime / len * n)));
	}
}
