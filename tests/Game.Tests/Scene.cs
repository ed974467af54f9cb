using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// Each test starts from an empty scene, a clock at zero, and a profile store of its own.
	public abstract class Scene : IDisposable
	{
		protected Scene()
		{
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Host.Reset();
		}

		public virtual void Dispose() { Host.Reset(); }

		protected static T Make<T>(string name = null) where T : Component
		{
			return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
		}
	}
}
