using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DragRigidbodyCarousel : MonoBehaviour
{
    /// <summary>
    /// A static list of all the active scripts so that we can enable / disable them correctly when one is applied to the raycasted object.
    /// </summary>
    public static Dictionary<DragRigidbodyCarousel, bool> dragRigidBodyList = new Dictionary<DragRigidbodyCarousel, bool>();
    /// <summary>
    /// True while an enabled handler switches the others off, so their OnDisable does not switch
    /// them back on.
    /// </summary>
    static bool disablingOthers;

    public float spring = 50.0f;
    public float distance = 0.2f;
    public UnityEngine.GameObject[] objectsToClipRayCast = new UnityEngine.GameObject[0];
    public string layerMask = string.Empty;
    public bool forceMaintainScreenY = true;

    public bool attachToCenterOfMass;
    /// <summary>
    /// For applications requiring the use of multiple cameras at a time, set this true.
    /// This will clip the raycast on touch point, so that subsequent camera touches behind other UI objects aren't blocked.
    /// </summary>
    public bool simulateMultiCameraRayClipping;
    public System.Action onDrag = () => { };
    public System.Action onStopDrag = () => { };

    RaycastHit hit = new RaycastHit();
    int[] clipRaycastIDs;
    bool alreadyRunningCoroutine;
    bool isHittingCarouselCollider;
    Camera camera;
    SpringJoint springJoint;

    void Awake()
    {
        // Get instance ids.
        if( objectsToClipRayCast.Length > 0 )
        {
            // IDs are cached once, so later changes to objectsToClipRayCast are not seen.
            clipRaycastIDs = new int[ objectsToClipRayCast.Length ];
            for( int i = 0; i < objectsToClipRayCast.Length; i++ )
            {
                clipRaycastIDs[i] = objectsToClipRayCast[i].GetInstanceID();
            }
        }
    }

    void OnEnable()
    {
        if( !dragRigidBodyList.ContainsKey( this ) )
        {
            // Inside OnEnable this.enabled is true, so the stored value is the state restored to
            // others later.
            dragRigidBodyList.Add( this, this.enabled );
        }

        disablingOthers = true;
        foreach( var obj in dragRigidBodyList )
        {
            if( obj.Key != this )
            {
                // Only one handler stays enabled: registering this one switches off every other
                // registered instance.
                obj.Key.enabled = false;
            }
        }
        disablingOthers = false;
    }

    void OnDisable()
    {
        foreach( var obj in dragRigidBodyList )
        {
            if( !disablingOthers && obj.Key != null && obj.Key != this )
            {
                // Others return to the enabled state stored when they first registered.
                obj.Key.enabled = obj.Value;
            }
        }

        if( springJoint != null )
        {
            // Coroutines stop before the dragger is destroyed so DragObject never touches a
            // destroyed joint.
            StopAllCoroutines();
            NGUITools.Destroy( springJoint.gameObject );
            springJoint = null;
        }
    }

    void OnDestroy()
    {
        dragRigidBodyList.Remove( this );
    }

    void Start()
    {
        camera = FindCamera();

        // Set mask to object layer if is null or empty.
        if( layerMask == string.Empty || layerMask == null || layerMask.Length == 0 )
        {
            // Defaults to the layer of the root object.
            layerMask = LayerMask.LayerToName( this.transform.root.gameObject.layer );
        }
    }

    public void Update()
    {
        if( Input.GetMouseButtonUp(0) )
        {
            // Listeners hear about every release, even when nothing was dragged.
            onStopDrag();
            return;
        }

        if( !Input.GetMouseButtonDown( 0 ) )
        {
            return;
        }

        if( simulateMultiCameraRayClipping && clipRaycastIDs != null && clipRaycastIDs.Length > 0 && ClipRaycastWithObject() )
        {
            onStopDrag();
            return;
        }

        // The coroutine is flagged as running but has no joint, so it is stopped before a new drag
        // starts.
        if( alreadyRunningCoroutine && springJoint == null )
        {
            alreadyRunningCoroutine = false;
            StopCoroutine( "DragObject" );
        }

        if( !Physics.Raycast( camera.ScreenPointToRay( Input.mousePosition ), out hit, 100000, LayerMask.GetMask( layerMask ) ) )
        {
            onStopDrag();
            return;
        }

        // Make sure we hit a non kinematic rigidbody.
        if( !hit.rigidbody || hit.rigidbody.isKinematic )
        {
            onStopDrag();
            return;
        }

        // Make sure the hovered object is a draggable carousel item.
        if( UICamera.hoveredObject == null || UICamera.hoveredObject.GetComponent<UICarouselDraggableItem>() == null )
        {
            return;
        }

        // Stop dragging the carousel.
        onDrag();

        if( !springJoint )
        {
            GameObject go = new GameObject( "Rigidbody dragger" );
            Rigidbody body = go.AddComponent<Rigidbody>();
            springJoint = go.AddComponent<SpringJoint>();
            // Kinematic, so the dragger goes exactly where its position is set and only the
            // connected body responds to the spring.
            body.isKinematic = true;
        }

        if( forceMaintainScreenY )
        {
            // Keeps the pull point at the body's center-of-mass height so the spring pulls
            // sideways, not up or down.
            springJoint.transform.position = new Vector3( hit.point.x, hit.transform.TransformPoint( hit.rigidbody.centerOfMass ).y, hit.point.z );
        }
        else
        {
            springJoint.transform.position = hit.point;
        }

        if( attachToCenterOfMass )
        {
            // The anchor is in the dragger's local space, so the world center of mass is converted
            // into it.
            var anchor = springJoint.transform.InverseTransformPoint( hit.transform.TransformPoint( hit.rigidbody.centerOfMass ) );
            springJoint.anchor = anchor;
        }
        else
        {
            springJoint.anchor = Vector3.zero;
        }

        // Spring settings are copied on every press, so inspector changes apply to the next drag.
        springJoint.spring = this.spring;
        springJoint.maxDistance = this.distance;
        springJoint.connectedBody = hit.rigidbody;
        // The starting height is passed in so it stays fixed for the whole drag.
        StartCoroutine( "DragObject", hit.transform.TransformPoint( hit.rigidbody.centerOfMass ).y );
    }

    public IEnumerator DragObject( float startY )
    {
        if( springJoint == null )
        {
            yield break;
        }

        alreadyRunningCoroutine = true;
        isHittingCarouselCollider = false;

        while( Input.GetMouseButton(0) )
        {
            if( !Physics.Raycast( camera.ScreenPointToRay( Input.mousePosition ), out hit, 100000, LayerMask.GetMask( layerMask ) ) )
            {
                onStopDrag();
                isHittingCarouselCollider = false;
                yield return null;
            }
            else
            {
                isHittingCarouselCollider = true;
            }

            if( !hit.rigidbody || hit.rigidbody.isKinematic )
            {
                onStopDrag();
                isHittingCarouselCollider = false;
                yield return null;
            }

            // The dragger only moves on frames whose raycast hit something.
            if( isHittingCarouselCollider )
            {
                if( forceMaintainScreenY )
                {
                    springJoint.transform.position = new Vector3( hit.point.x, startY, hit.point.z );
                }
                else
                {
                    springJoint.transform.position = hit.point;
                }
            }
            yield return null;
        }

        // Releasing detaches the body but keeps the joint object, which the next press reuses.
        if( springJoint.connectedBody )
        {
            springJoint.connectedBody = null;
        }
        alreadyRunningCoroutine = false;
    }

    public UnityEngine.Camera FindCamera()
    {
        if( camera == null )
        {
            // Prefers a camera on a parent and falls back to the main camera.
            camera = gameObject.GetComponentInParent<UnityEngine.Camera>();
            if( camera == null )
            {
                camera = UnityEngine.Camera.main;
            }
        }

        return camera;
    }

    /// <summary>
    /// Returns true when the object hovered by the UI camera is one of the objects that clip the raycast.
    /// This is for inter-cameary raycasting.
    /// </summary>
    private bool ClipRaycastWithObject()
    {
        if( UICamera.hoveredObject == null )
        {
            return false;
        }

        for( int i = 0; i < objectsToClipRayCast.Length; i++ )
        {
            var go             = UICamera.hoveredObject;
            var iid            = go.GetInstanceID();
            if( iid == clipRaycastIDs[i] )
            {
                return true;
            }
        }

        return false;
    }
}
