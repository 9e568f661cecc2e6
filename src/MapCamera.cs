using UnityEngine;
using UnityEngine.EventSystems;
using ClientCore.Event;

/// <summary>
/// The map scene's camera (tagged "SceneCamera"). While operable, a drag that reaches it pans the
/// view and sends DragStartEvent when it begins; a pinch zooms it and sends ScaleStartEvent.
/// FollowTarget glides to a transform at the given speed (world units per second) through
/// MapCameraViewPointInfo, then keeps it centred until released with a null target.
/// </summary>
[RequireComponent(typeof(Camera))]
public class MapCamera : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public const string DragStartEvent = "MapCamera.DragStart";
    public const string ScaleStartEvent = "MapCamera.ScaleStart";

    private static MapCamera _current;

    private Camera _camera;
    private bool _operable = true;
    private bool _dragging;
    private bool _scaling;

    private Transform _followTarget;
    private float _followSpeed;
    private MapCameraViewPointInfo _moving;

    public static MapCamera current
    {
        get { return _current; }
    }

    /// <summary>
    /// Turning it off also ends a drag in progress.
    /// </summary>
    public bool operable
    {
        get { return _operable; }
        set
        {
            _operable = value;
            if (!value)
            {
                _dragging = false;
            }
        }
    }

    public float orthographicSize
    {
        get { return Cam.orthographicSize; }
        set { Cam.orthographicSize = value; }
    }

    private Camera Cam
    {
        get
        {
            if (_camera == null)
            {
                _camera = GetComponent<Camera>();
            }
            return _camera;
        }
    }

    void Awake()
    {
        _current = this;
        _camera = GetComponent<Camera>();
    }

    void OnDestroy()
    {
        if (_current == this)
        {
            _current = null;
        }
    }

    /// <summary>
    /// A null target stops following and drops any glide in progress. A speed of zero or less
    /// jumps straight to the target.
    /// </summary>
    public void FollowTarget(Transform target, float speed = 10f)
    {
        _followTarget = target;
        _followSpeed = speed;
        _moving = null;
        if (target != null)
        {
            GlideToTarget();
        }
    }

    /// <summary>
    /// Within one frame's travel of a moving target the camera snaps onto it; further away it
    /// glides again.
    /// </summary>
    void LateUpdate()
    {
        if (_moving != null)
        {
            _moving.Update(this, Time.deltaTime);
            if (_moving.NeedTime() < 0)
            {
                _moving = null;
            }
            return;
        }
        if (_followTarget == null)
        {
            return;
        }
        Vector3 to = LocalPositionCentring(_followTarget.position);
        if (Vector3.Distance(transform.localPosition, to) <= _followSpeed * Time.deltaTime)
        {
            transform.localPosition = to;
        }
        else
        {
            GlideToTarget();
        }
    }

    /// <summary>
    /// The glide takes distance / speed seconds.
    /// </summary>
    private void GlideToTarget()
    {
        Vector3 to = LocalPositionCentring(_followTarget.position);
        float distance = Vector3.Distance(transform.localPosition, to);
        if (_followSpeed <= 0f || distance <= 0f)
        {
            transform.localPosition = to;
            return;
        }
        _moving = new MapCameraViewPointInfo(to, 0f, distance / _followSpeed, null);
        _moving.Trigger(this);
    }

    /// <summary>
    /// The local position, in the camera's own plane, that puts the world point at the centre of
    /// the view.
    /// </summary>
    private Vector3 LocalPositionCentring(Vector3 worldPoint)
    {
        Vector3 local = transform.InverseTransformPoint(worldPoint);
        Vector3 world = transform.TransformPoint(new Vector3(local.x, local.y, 0f));
        if (transform.parent != null)
        {
            return transform.parent.InverseTransformPoint(world);
        }
        return world;
    }

    /// <summary>
    /// Two fingers pinch the view: the size follows the change of the distance between them, and
    /// ScaleStartEvent is sent when a pinch begins.
    /// </summary>
    void Update()
    {
        if (!_operable || Input.touchCount != 2)
        {
            _scaling = false;
            return;
        }
        Touch a = Input.GetTouch(0);
        Touch b = Input.GetTouch(1);
        float now = (a.position - b.position).magnitude;
        float before = (a.position - a.deltaPosition - (b.position - b.deltaPosition)).magnitude;
        if (!_scaling)
        {
            _scaling = true;
            FollowTarget(null);
            MessageDispatcher.SendMessage(ScaleStartEvent, this);
        }
        if (now > 0f && before > 0f)
        {
            orthographicSize = orthographicSize * before / now;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!_operable)
        {
            return;
        }
        _dragging = true;
        FollowTarget(null);
        MessageDispatcher.SendMessage(DragStartEvent, this);
    }

    /// <summary>
    /// Moves the camera against the pointer so the ground under it stays under it.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (!_dragging || !_operable)
        {
            return;
        }
        float unitsPerPixel = 2f * orthographicSize / Screen.height;
        transform.Translate(new Vector3(-eventData.delta.x * unitsPerPixel, -eventData.delta.y * unitsPerPixel, 0f));
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _dragging = false;
    }
}
