/*
 * Pools GameObjects by name. Recycle parks an object under a hidden parent, deactivates it and
 * files it under its name, and GetObj returns the oldest pooled object with that name or
 * instantiates the prefab when none is pooled. nowCount tracks how many objects are pooled, and
 * Check destroys whole name lists, taken from the front of usedKeyArray, while that total is 40 or
 * more.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameObjectManager {

    public static GameObjectManager instance = null;

    public static GameObjectManager sInstance {
        get {
            if (instance == null) {
                instance = new GameObjectManager();
                instance.hideParent = ResourcesManager.Instance.transform;
            }
            return instance;
        }
    }

    private Transform hideParent;

    private Dictionary<string, List<GameObject>> library = new Dictionary<string, List<GameObject>> ();

    private List<string> usedKeyArray = new List<string>();

    private int nowCount = 0;

    /// <summary>
    /// A null or empty name returns null without touching the pool, because names are the pool
    /// keys.
    /// </summary>
    public GameObject GetObj (GameObject prefab, string name) {
        if (string.IsNullOrEmpty(name))
            return null;
        return GetTarget (prefab, name);
    }

    public void Recycle (GameObject obj) {
		if (obj != null) {
            obj.transform.parent = hideParent;
            obj.SetActive (false);
			// The object's current name is its key, so it must match the name later passed to
			// GetObj.
			string name = obj.name;
			if (library.ContainsKey (name)) {
				library [name].Add (obj);
			} else {
				library.Add (name, new List<GameObject> { obj });
			}
            nowCount++;
            Check();
		}
	}
	private GameObject GetTarget (GameObject prefab, string name) {
		GameObject target = null;
		if (library.ContainsKey (name) && library [name].Count > 0) {
			// Takes the head of the list, so objects come back in the order they were recycled.
			target = library [name] [0];
			library [name].RemoveAt (0);
			nowCount--;
		} else if (prefab != null) {
			target = GameObject.Instantiate (prefab);
            target.name = name;
        }

		if (target != null) {
            // Moving a fetched key to the end keeps usedKeyArray ordered from least to most
            // recently used; keys not yet listed are not added here.
            if(usedKeyArray.Contains(name)) {
                usedKeyArray.Remove(name);
                usedKeyArray.Add(name);
            }

			target.SetActive (true);
		}
		return target;
    }

    private void Check() {
        // Recurses until fewer than 40 remain or one key is left. For example, 45 pooled with 10
        // under the first key leaves 35, and eviction stops.
        if(nowCount >= 40 && usedKeyArray.Count > 1) {
            string key = usedKeyArray[0];
            usedKeyArray.Remove(key);
            List<GameObject> objArray = library[key];
            library.Remove(key);
            int num = objArray.Count;
            DestoryObj(objArray);
            nowCount -= num;
            Check();
        }
    }

    public void DestoryObj(GameObject obj) {
        GameObject.Destroy(obj);
    }

    public void DestoryObj(List<GameObject> objArray) {
        for(int i = 0, len = objArray.Count; i < len; i++) {
            DestoryObj(objArray[i]);
        }
    }
}
