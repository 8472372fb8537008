/*
 * Keeps one shared registry that maps a character tag to the transforms registered under it. The
 * static instance property finds the component lazily: it tries the cached field, then a scene
 * search, then a new GameObject. AddToActiveCharacters goes through that property, so registering
 * works even when no helper was placed in the scene.
 */
using System.Collections.Generic;
using UnityEngine;


public sealed class ActiveCharactersHelper:
    MonoBehaviour
{
    /// <summary>
    /// Each list keeps insertion order and nothing checks for repeats, so a transform added twice
    /// appears twice under its tag.
    /// </summary>
    private Dictionary<string/*characterTag*/, List<Transform>> activeCharacters =
        new Dictionary<string, List<Transform>>();
    private static ActiveCharactersHelper _instance;
    public static ActiveCharactersHelper instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }
            _instance = FindObjectOfType<ActiveCharactersHelper>();
            if (_instance != null)
            {
                return _instance;
            }
            //This finder can't be obtained neither from pool nor from scene
            GameObject go = new GameObject("ActiveCharactersHelper");
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            _instance = go.AddComponent<ActiveCharactersHelper>();
            return _instance;
        }
    }

    /// <summary>
    /// Whichever instance wakes last replaces the cached one.
    /// </summary>
    void Awake()
    {
        _instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    static List<string> tempList = new List<string>();

    public static void AddToActiveCharacters(string charTag, Transform charTransform)
    {
        // Dictionary keys cannot be null, so a null tag is dropped here instead of reaching the
        // lookup below, which would throw.
        if (charTag == null)
        {
            return;
        }
        List<Transform> charTransformList;
        // The first transform registered for a tag creates that tag's list.
        if (!instance.activeCharacters.ContainsKey(charTag))
        {
            List<Transform> nextList = new List<Transform>();
            instance.activeCharacters.Add(charTag, nextList);
            nextList.Add(charTransform);
        }
        else
        {
            if (instance.activeCharacters.TryGetValue(charTag, out charTransformList))
            {
                instance.activeCharacters[charTag].Add(charTransform);
            }
        }
        tempList = new List<string>(instance.activeCharacters.Keys);
        foreach (string tempKey in tempList)
        {
            if (instance.activeCharacters.TryGetValue(tempKey, out charTransformList))
            {
                for (int i = 0; i < charTransformList.Count; i++)
                {
                    
                }
            }
        }
    }






}
