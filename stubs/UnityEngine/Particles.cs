// Stand-in for the Unity engine (UnityEngine.ParticleEmitter, ParticleSystem): particle counts computed from emission times and lifetimes; no particles drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	// Emission history: bursts and emitting spans; the live count is what was emitted within the last lifetime.
	class ParticleHistory
	{
		public readonly Component owner;
		public ParticleHistory(Component owner) { this.owner = owner; }
		// A clone made by Instantiate starts its own history, emitting from then on if the original was (rate >= 0).
		public static ParticleHistory Of(Component c, ref ParticleHistory h, float rate)
		{
			if (h != null && h.owner == (object)c) return h;
			var from = h != null && h.Emitting ? h.openFrom : Time.time;
			h = new ParticleHistory(c);
			if (rate >= 0f) { h.openFrom = from; h.openRate = rate; }
			return h;
		}
		readonly List<(float from, float to, float rate)> spans = new List<(float, float, float)>();
		float openFrom = -1f, openRate;
		public bool Emitting { get { return openFrom >= 0f; } }
		public void Burst(int n) { spans.Add((Time.time, Time.time, n)); }
		public void Start(float rate) { if (!Emitting) { openFrom = Time.time; openRate = rate; } }
		public void End() { if (Emitting) spans.Add((openFrom, Time.time, openRate)); openFrom = -1f; }
		public int Count(float life)
		{
			float now = Time.time, since = now - life, n = 0f;
			spans.RemoveAll(s => s.to < since || s.from == s.to && s.to <= since);
			foreach (var s in spans) n += s.from == s.to ? s.rate : s.rate * (s.to - Mathf.Max(s.from, since));
			if (Emitting) n += openRate * (now - Mathf.Max(openFrom, since));
			return (int)n;
		}
	}

	public class ParticleEmitter : Component
	{
		public float minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f;
		ParticleHistory h;
		bool emitting;
		ParticleHistory history { get { return ParticleHistory.Of(this, ref h, emitting ? (minEmission + maxEmission) / 2f : -1f); } }
		public bool emit
		{
			get { return emitting; }
			set { emitting = value; if (value) history.Start((minEmission + maxEmission) / 2f); else history.End(); }
		}
		public int particleCount { get { return history.Count((minEnergy + maxEnergy) / 2f); } }
		public void Emit() { Emit(Mathf.RoundToInt(Random.Range(minEmission, maxEmission))); }
		public void Emit(int count) { history.Burst(count); }
	}

	public class ParticleSystem : Component
	{
		public float duration = 5f, startLifetime = 5f, emissionRate = 10f;
		public bool loop = true;
		ParticleHistory h;
		ParticleHistory history { get { return ParticleHistory.Of(this, ref h, playing && emission ? emissionRate : -1f); } }
		bool playing, emission = true;
		float startedAt;
		public bool enableEmission
		{
			get { return emission; }
			set { emission = value; if (value && playing) history.Start(emissionRate); else history.End(); }
		}
		/// <summary>
		/// A non-looping system stops counting as playing as soon as its duration has passed, even
		/// while its particles are still alive; Unity keeps isPlaying true until the last particle
		/// has died.
		/// </summary>
		public bool isPlaying { get { return playing && (loop || Time.time - startedAt < duration); } }
		public int particleCount
		{
			get
			{
				if (playing && !loop && Time.time - startedAt >= duration) { history.End(); playing = false; }
				return history.Count(startLifetime);
			}
		}
		public void Play()
		{
			if (isPlaying) return;
			playing = true;
			startedAt = Time.time;
			if (emission) history.Start(emissionRate);
		}
		public void Stop() { playing = false; history.End(); }
	}
}
