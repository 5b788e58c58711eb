/*
 * Sets this RectTransform's width to the main orthographic camera's visible width times 100,
 * keeping its height.
 */
using System;
using UnityEngine;

[Serializable]
public class FitToScreen : MonoBehaviour
{
	public void Start()
	{
		float width = Camera.main.orthographicSize * 2 * Camera.main.aspect;
		float newSize = width * 100;
		
		GetComponent<RectTransform>().sizeDelta = new Vector2 (newSize, GetComponent<RectTransform>().sizeDelta.y);
	}
}
