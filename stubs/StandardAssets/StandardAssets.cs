// Stand-in for Unity's Standard Assets: CrossPlatformInputManager with its virtual axes (real: a
// registry of named axes that controls write and the player's control reads), and
// ParticleSystemMultiplier.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();

		public class VirtualAxis
		{
			public string name { get; private set; }
			public float GetValue { get; private set; }
			public VirtualAxis(string name) { this.name = name; }
			public void Update(float value) { GetValue = value; }
			public void Remove() { UnRegisterVirtualAxis(name); }
		}

		public static bool AxisExists(string name) { return axes.ContainsKey(name); }

		public static void RegisterVirtualAxis(VirtualAxis axis)
		{
			if (axes.ContainsKey(axis.name)) throw new InvalidOperationException("There is already a virtual axis named " + axis.name + " registered.");
			axes[axis.name] = axis;
		}

		public static void UnRegisterVirtualAxis(string name) { axes.Remove(name); }

		public static float GetAxis(string name) { return axes.TryGetValue(name, out VirtualAxis a) ? a.GetValue : 0f; }

		/// <summary>Sets a virtual axis, registering it if no control has.</summary>
		public static void SetAxis(string name, float value)
		{
			if (!axes.TryGetValue(name, out VirtualAxis a)) RegisterVirtualAxis(a = new VirtualAxis(name));
			a.Update(value);
		}

		internal static void ResetState() { axes.Clear(); }
	}
}

namespace UnityStandardAssets.Effects
{
	public class ParticleSystemMultiplier : MonoBehaviour
	{
		public float multiplier = 1f;
	}
}
