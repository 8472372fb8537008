// Stand-in for the ObjectPool package: real pooling of prefab copies (CreatePool, Spawn, Recycle,
// DestroyAllPooled). A recycled copy is deactivated and handed out again by the next Spawn.
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool
{
	static readonly Dictionary<GameObject, List<GameObject>> pooled = new Dictionary<GameObject, List<GameObject>>();
	static readonly Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>();

	internal static void CreatePool(GameObject prefab, int initialSize)
	{
		if (prefab == null || pooled.ContainsKey(prefab)) return;
		var list = new List<GameObject>();
		pooled[prefab] = list;
		for (int i = 0; i < initialSize; i++)
		{
			GameObject go = Object.Instantiate(prefab);
			go.SetActive(false);
			list.Add(go);
		}
	}

	internal static GameObject Spawn(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation)
	{
		if (!pooled.TryGetValue(prefab, out List<GameObject> list)) pooled[prefab] = list = new List<GameObject>();
		list.RemoveAll(g => g == null);
		GameObject go;
		if (list.Count > 0)
		{
			go = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
		}
		else go = Object.Instantiate(prefab);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = position;
		go.transform.localRotation = rotation;
		go.SetActive(true);
		spawned[go] = prefab;
		return go;
	}

	internal static void Recycle(GameObject go)
	{
		if (go != null && spawned.TryGetValue(go, out GameObject prefab))
		{
			spawned.Remove(go);
			go.SetActive(false);
			go.transform.SetParent(null, false);
			pooled[prefab].Add(go);
		}
		else Object.Destroy(go);
	}

	public static void DestroyAllPooled()
	{
		foreach (List<GameObject> list in pooled.Values)
			foreach (GameObject go in list) if (go != null) Object.Destroy(go);
		pooled.Clear();
	}

	internal static void ResetState() { pooled.Clear(); spawned.Clear(); }
}

public static class ObjectPoolExtensions
{
	public static void CreatePool(this GameObject prefab, int initialPoolSize) { ObjectPool.CreatePool(prefab, initialPoolSize); }
	public static GameObject Spawn(this GameObject prefab, Transform parent) { return ObjectPool.Spawn(prefab, parent, Vector3.zero, Quaternion.identity); }
	public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation) { return ObjectPool.Spawn(prefab, null, position, rotation); }
	public static GameObject Spawn(this GameObject prefab, Vector3 position) { return ObjectPool.Spawn(prefab, null, position, Quaternion.identity); }
	public static void Recycle(this GameObject obj) { ObjectPool.Recycle(obj); }
}
