/*
 * Persists the active flag of every GameObject in the active scene through UserData, keyed by a
 * colon-joined hierarchy path with a "SaveState:" prefix. Awake builds the list and, if a save
 * marker exists, restores the saved flags with Item effects disabled. Save only raises a flag;
 * LateUpdate and a three-second loop in Start turn it into PerformSave. The static arrays line up
 * by index with gameObjectsToSave.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StateSaver : MonoBehaviour
{
    private class GameObjectNamePair
    {
        public GameObject GameObject;
        public string Name;
    }

    public static event Action PerformStateSave;

    private const float SaveInterval = 3f;

    private static GameObjectNamePair[] gameObjectsToSave;
    private static bool[] lastSavedValue;
    private static bool[] lastSavedValueExist;
    private static bool saveNeeded;

    private void Awake()
    {
        List<GameObjectNamePair> gameObjectsToSaveList = new List<GameObjectNamePair>();
        foreach (var rootObject in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            PopulateToSaveRecursive("SaveState:", rootObject.transform, gameObjectsToSaveList);
        }
        gameObjectsToSave = gameObjectsToSaveList.ToArray();
        lastSavedValue = new bool[gameObjectsToSave.Length];
        lastSavedValueExist = new bool[gameObjectsToSave.Length];

        if(StateAvailable)
        {
            Item.DisableEffects = true;

            LoadAll();
            
            Item.DisableEffects = false;

            // if we loaded, we were save to file anyway last time; don't modify
            saveNeeded = false;
        }
    }

    private static void PopulateToSaveRecursive(string prefix, Transform t, List<GameObjectNamePair> gameObjectsToSaveList)
    {
        // Siblings with the same name get the same key: two "Door" children of root "Room" both
        // map to "SaveState:Room:Door".
        string key = prefix + t.gameObject.name;

        gameObjectsToSaveList.Add(new GameObjectNamePair()
        {
            GameObject = t.gameObject,
            Name = key,
        });
        foreach (Transform childT in t)
        {
            PopulateToSaveRecursive(key + ":", childT, gameObjectsToSaveList);
        }
    }

    private void LoadAll()
    {
        foreach (var pair in gameObjectsToSave)
        {
            if (UserData.HasKey(pair.Name))
            {
                // A stored 1 activates the object; any other stored value deactivates it.
                pair.GameObject.SetActive((UserData.GetInt(pair.Name, pair.GameObject.activeSelf ? 1 : 0) == 1));
            }
        }
    }

    private IEnumerator Start()
    {
        // If camera movement is enabled, this first save records each object's baseline in the
        // last-saved arrays.
        PerformSave();

        while(true)
        {
            yield return new WaitForSeconds(SaveInterval);
            Save();
        }
    }

    public static void Save()
    {
        saveNeeded = true;
    }

    private void LateUpdate()
    {
        if(saveNeeded)
        {
            PerformSave();
        }
    }

    public static void PerformSave()
    {
        saveNeeded = false;

        // While camera movement is disabled, nothing is written and saveNeeded stays cleared, so
        // the change waits for the next periodic Save.
        if (Singleton<CameraManager>.Instance.IsMovementEnabled)
        {
            PerformStateSave?.Invoke();

            UserData.SetInt("SaveState", 1);

            SaveAll();
        }
    }

    private static void SaveAll()
    {
        for (int i = 0; i < gameObjectsToSave.Length; i++)
        {
            var pair = gameObjectsToSave[i];
            // Destroyed objects compare as false and are skipped.
            if (pair.GameObject)
            {
                var lastValue = lastSavedValue[i];
                var valueExist = lastSavedValueExist[i];

                var value = pair.GameObject.activeSelf;
                // The first pass only records a baseline and writes nothing; a key is written only
                // after the flag differs from the recorded value, so an object active at baseline
                // and then inactive writes 0.
                var changed = valueExist && lastValue != value;

                if (changed)
                {
                    UserData.SetInt(pair.Name, value ? 1 : 0);
                }

                if (!valueExist || changed)
                {
                    lastSavedValue[i] = value;
                    lastSavedValueExist[i] = true;
                }
            }
        }
    }

    public static void Reset()
    {
        UserData.Reset();
    }

    public static string GetObjectName(Transform t)
    {
        string name = t.gameObject.name;
        // Builds the same colon path as the save keys, without the "SaveState:" prefix.
        while (t.parent)
        {
            name = t.parent.gameObject.name + ":" + name;
            t = t.parent;
        }

        return name;
    }

    public static bool StateAvailable
    {
        get
        {
            return (UserData.GetInt("SaveState") == 1);
        }
    }
}
