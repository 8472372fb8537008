/*
 * Asset bundling a scene's preview sprite, scene name and title.
 */
using UnityEngine;

public class SceneData : ScriptableObject
{
	public Sprite sceneSprite;
	public string sceneName;
	public string sceneTitle;
}
