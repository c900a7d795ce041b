// Stands in for UnityEngine.AnimationCurve (Unity 3.5): keys sorted by time, cubic Hermite evaluation, wrap modes.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationCurve
	{
		readonly List<Keyframe> m_Keys = new List<Keyframe>();

		public AnimationCurve()
		{
			preWrapMode = WrapMode.ClampForever;
			postWrapMode = WrapMode.ClampForever;
		}

		public AnimationCurve(params Keyframe[] keys) : this()
		{
			this.keys = keys;
		}

		public WrapMode preWrapMode { get; set; }
		public WrapMode postWrapMode { get; set; }

		/// <summary>A copy of the keys, sorted by time; setting replaces them all.</summary>
		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set
			{
				m_Keys.Clear();
				m_Keys.AddRange(value);
				m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length { get { return m_Keys.Count; } }

		public Keyframe this[int index] { get { return m_Keys[index]; } }

		/// <summary>Inserts the key in time order; returns its index, or -1 if a key already has that time.</summary>
		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < m_Keys.Count && m_Keys[i].time < key.time)
				i++;
			if (i < m_Keys.Count && m_Keys[i].time == key.time)
				return -1;
			m_Keys.Insert(i, key);
			return i;
		}

		/// <summary>Adds a key whose tangents are made smooth from its neighbours (the others are left alone);
		/// returns its index, or -1 if a key already has that time.</summary>
		public int AddKey(float time, float value)
		{
			int i = AddKey(new Keyframe(time, value));
			if (i >= 0 && m_Keys.Count > 1)
			{
				Keyframe k = m_Keys[i];
				float slope;
				if (i == 0)
					slope = Slope(k, m_Keys[1]);
				else if (i == m_Keys.Count - 1)
					slope = Slope(m_Keys[i - 1], k);
				else
					slope = 0.5f * (Slope(m_Keys[i - 1], k) + Slope(k, m_Keys[i + 1]));
				k.inTangent = slope;
				k.outTangent = slope;
				m_Keys[i] = k;
			}
			return i;
		}

		static float Slope(Keyframe a, Keyframe b)
		{
			float dt = b.time - a.time;
			return dt == 0f ? 0f : (b.value - a.value) / dt;
		}

		public float Evaluate(float time)
		{
			int count = m_Keys.Count;
			if (count == 0)
				return 0f;
			if (count == 1)
				return m_Keys[0].value;
			float start = m_Keys[0].time;
			float end = m_Keys[count - 1].time;
			float span = end - start;
			if (time < start)
			{
				if (span <= 0f || !Wraps(preWrapMode))
					return m_Keys[0].value;
				time = Wrap(preWrapMode, time, start, span);
			}
			else if (time > end)
			{
				if (span <= 0f || !Wraps(postWrapMode))
					return m_Keys[count - 1].value;
				time = Wrap(postWrapMode, time, start, span);
			}
			int i = 1;
			while (i < count - 1 && m_Keys[i].time < time)
				i++;
			return Hermite(m_Keys[i - 1], m_Keys[i], time);
		}

		static bool Wraps(WrapMode mode)
		{
			return mode == WrapMode.Loop || mode == WrapMode.PingPong;
		}

		static float Wrap(WrapMode mode, float time, float start, float span)
		{
			return start + (mode == WrapMode.Loop ? Mathf.Repeat(time - start, span) : Mathf.PingPong(time - start, span));
		}

		static float Hermite(Keyframe k0, Keyframe k1, float time)
		{
			float dt = k1.time - k0.time;
			if (dt <= 0f)
				return k1.value;
			float m0 = k0.outTangent;
			float m1 = k1.inTangent;
			// An infinite tangent makes a step: hold the first key's value.
			if (float.IsInfinity(m0) || float.IsInfinity(m1))
				return k0.value;
			float t = (time - k0.time) / dt;
			float t2 = t * t;
			float t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f;
			float h10 = t3 - 2f * t2 + t;
			float h01 = -2f * t3 + 3f * t2;
			float h11 = t3 - t2;
			return h00 * k0.value + h10 * dt * m0 + h01 * k1.value + h11 * dt * m1;
		}
	}
}
