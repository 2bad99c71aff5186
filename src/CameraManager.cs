using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches the scene's cameras off behind a full-screen view (map, store) and back on after it.
/// A camera on the view's own object or its children is never touched.
/// </summary>
public class CameraManager : MonoSingletonSelfGenerating<CameraManager>
{
	private readonly List<Camera> disabledCameras = new List<Camera>();

	/// <summary>The camera that the last DisableCamerasExcept kept on, and its view.</summary>
	public Camera CurrentlyActiveCamera { get; private set; }
	public GameObject CurrentlyActiveGameObject { get; private set; }

	/// <summary>After delay seconds, turns off every enabled camera except the given ones.</summary>
	public void DisableCamerasExcept(Camera activeCamera, float delay, GameObject activeObject)
	{
		CurrentlyActiveCamera = activeCamera;
		CurrentlyActiveGameObject = activeObject;
		StartCoroutine(SetCameras(false, activeCamera, delay, activeObject));
	}

	/// <summary>After delay seconds, turns back on the cameras turned off, except the given ones.</summary>
	public void EnableCamerasExcept(Camera activeCamera, float delay, GameObject activeObject)
	{
		CurrentlyActiveCamera = null;
		CurrentlyActiveGameObject = null;
		StartCoroutine(SetCameras(true, activeCamera, delay, activeObject));
	}

	private IEnumerator SetCameras(bool enable, Camera activeCamera, float delay, GameObject activeObject)
	{
		yield return new WaitForSeconds(delay);
		List<Camera> kept = new List<Camera>();
		kept.Add(activeCamera);
		if (activeObject != null)
		{
			kept.AddRange(activeObject.GetComponentsInChildren<Camera>(true));
		}
		if (enable)
		{
			foreach (Camera camera in disabledCameras.ToArray())
			{
				if (camera != null && !kept.Contains(camera))
				{
					camera.enabled = true;
					disabledCameras.Remove(camera);
				}
			}
		}
		else
		{
			foreach (Camera camera in FindObjectsOfType<Camera>())
			{
				if (camera.enabled && !kept.Contains(camera))
				{
					camera.enabled = false;
					disabledCameras.Add(camera);
				}
			}
		}
	}
}
