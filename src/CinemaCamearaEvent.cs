/*
 * Base for global cutscene events that need the scene camera. Initialize finds the object tagged
 * SceneCamera and caches its Camera and MapCamera for subclasses. Trigger does nothing.
 */
using UnityEngine;
using CinemaDirector;

public class CinemaCamearaEvent : CinemaGlobalEvent
{
    protected MapCamera _mapCamera;
    private Camera _mainCamera;

    public override void Initialize()
    {
        base.Initialize();
        _mainCamera = GameObject.FindGameObjectWithTag("SceneCamera").GetComponent<Camera>();
        _mapCamera = mainCamera.GetComponent<MapCamera>();
    }

    protected Camera mainCamera
    {
        get { return _mainCamera; }
    }
    public override void Trigger()
    {
    }
}
