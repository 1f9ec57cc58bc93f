/*
 * Keeps a stack of inactive instances for each Poolable prefab. Spawn reuses a popped instance or
 * creates a new one tagged with its prefab, then activates it and calls OnSpawn. Despawn pushes
 * the instance back, deactivates it, calls OnDespawn and returns the prefab. PrewarmAll fills each
 * pool up to its PrewarmAmount. Clear destroys only pooled items, so spawned items are left alone.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ObjectPool {

	// ---- PRIVATE/PROTECTED ---- //

	static Poolable Create(Poolable prefab, Transform parent) {
		if (!prefab) return null;
		// if the prefab is itself, we're creating the prefab for the first time
		if (prefab.Prefab == prefab) return prefab;
		// if prefab has a prefab, it's already an instance
		if (prefab.Prefab != null) return null;

		var pool = GetPool(prefab);

		Poolable item;
		// Reused items are moved under the new parent with worldPositionStays false, so their
		// local transform is kept.
		if (pool.Count > 0) {
			item = pool.Pop();
			item.transform.SetParent(parent, false);
		} else {
			item = Object.Instantiate(prefab, parent, false);
			// Setting Prefab marks the object as an instance. Despawn uses it to find the right
			// pool.
			item.Prefab = prefab;
		}

		return item;
	}

	static Dictionary<Poolable, Stack<Poolable>> pools = new Dictionary<Poolable, Stack<Poolable>>();
	static Dictionary<Poolable, int> poolCreateCounts = new Dictionary<Poolable, int>(); 

	// ---- PUBLIC ---- //

	public static Poolable Spawn(this Poolable prefab, Transform parent = null) {
		var item = Create(prefab, parent);
		if (item != null) {
			item.gameObject.SetActive(true);
			item.OnSpawn();
		}
		return item;
	}

	public static Poolable Spawn(this Poolable prefab, Vector3 position, Transform parent = null) {
		var item = Create(prefab, parent);
		if (item != null) {
			item.transform.localPosition = position;
			item.gameObject.SetActive(true);
			item.OnSpawn();
		}
		return item;
	}

	public static Poolable Spawn(this Poolable prefab, Vector3 position, Quaternion rotation, Transform parent = null) {
		var item = Create(prefab, parent);
		if (item != null) {
			item.transform.localPosition = position;
			item.transform.localRotation = rotation;
			item.gameObject.SetActive(true);
			item.OnSpawn();
		}
		return item;
	}

	public static Poolable Despawn(this Poolable item) {
		// Null items, and items with no prefab set, return null and are left unchanged.
		if(item == null || item.Prefab == null) return null;
		// An object whose Prefab is itself is deactivated but never pushed into a pool.
		if (item.Prefab != item) {
			var pool = GetPool(item.Prefab);
			pool.Push(item);
		}

		item.gameObject.SetActive(false);
		item.OnDespawn();
		return item.Prefab;
	}

	// ---- PRIVATE ---- //

	static Stack<Poolable> GetPool(Poolable prefab) {
		Stack<Poolable> pool;
		// A pool is created the first time a prefab is asked for.
		if (!pools.TryGetValue(prefab, out pool)) {
			pool = new Stack<Poolable>();
			pools[prefab] = pool;
		}

		return pool;
	}

	public static void Clear() {
		foreach (var entry in pools) {
			foreach (var item in entry.Value) {
				// The Unity null check skips pooled items that were already destroyed elsewhere.
				if (item != null) Object.Destroy(item.gameObject);
			}
			// The stacks are emptied but their keys stay, so later spawns reuse the same empty
			// pools.
			entry.Value.Clear();
		}
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	static void SetName(Poolable item) {
		// append a unique(ish) suffix to the name
		var prefab = item.Prefab;
		int count;
		poolCreateCounts.TryGetValue(prefab, out count);
		poolCreateCounts[prefab] = ++count;
		item.name = item.name.Replace("(Clone)", " (" + count + ")");
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	static void CheckPool(Stack<Poolable> pool, Poolable item) {
		// check if it's already been recycled
		if (pool.Contains(item)) {
			Debug.LogError("Recycled an already recycled object: " + item.name);
		}
	}


	public static void PrewarmAll() {
		// FindObjectsOfTypeAll also returns prefab assets and inactive objects. Instances are
		// skipped because their Prefab is set.
		var poolables = Resources.FindObjectsOfTypeAll<Poolable>();
		foreach(var prewarm in poolables) {
			if (prewarm.Prefab != null) continue;
			var pool = GetPool(prewarm);
			// Creates only the shortfall. With a PrewarmAmount of 5 and 2 already pooled, it adds
			// 3; a full pool gets none.
			for (int i = prewarm.PrewarmAmount - pool.Count; i > 0; i--) {
				Poolable item = Object.Instantiate(prewarm, null, false);
				item.Prefab = prewarm;
				pool.Push(item);
				item.gameObject.SetActive(false);
			}
		}
	}
}
