using UnityEngine;

/// <summary>
/// Sphere-casts down to find ground on the "Ground" and "Rocks" layers. On slopes it also checks
/// whether the character stands on a ledge.
/// </summary>
public class GroundDetection : MonoBehaviour {
    LayerMask groundMask;

    public Vector3 center;

    public float radius;

    public float distance;

    protected RaycastHit _hitInfo;

    public bool detectGround {
        get {
            return _detectGround;
        }
        set {
            _detectGround = value;
        }
    }

    public bool isGrounded { get; protected set; }

    public Vector3 groundPoint {
        get {
            return _hitInfo.point;
        }
        protected set {
            _hitInfo.point = value;
        }
    }

    public Vector3 groundNormal {
        get {
            return _hitInfo.normal;
        }
        protected set {
            _hitInfo.normal = value;
        }
    }

    public float groundDistance {
        get {
            return _hitInfo.distance;
        }
        protected set {
            _hitInfo.distance = value;
        }
    }

    public Collider groundCollider {
        get {
            return _hitInfo.collider;
        }
    }

    public bool standingOnLedge { get; protected set; }

    public Vector3 surfaceNormal {
        get {
            return _surfaceNormal;
        }
        protected set {
            _surfaceNormal = value;
        }
    }

    bool _detectGround = true;
    Vector3 _surfaceNormal = Vector3.up;

    public bool DetectGround() {
        // This point center in our case is the transform's position because it's in the inspector in the gray circle position
        Vector3 point = transform.TransformPoint(center);
        // The sphere travels distance minus radius, so its bottom reaches at most distance below
        // the point.
        float maxDistance = distance - radius;

        Vector3 direction = -transform.up;

        // With detectGround off, no cast runs and isGrounded is false, but _hitInfo keeps its last
        // values.
        isGrounded = detectGround && Physics.SphereCast(point, radius, direction, out _hitInfo, maxDistance, groundMask.value, QueryTriggerInteraction.Ignore);

        if (isGrounded)
        {
            // Off a ledge the surface is the ground itself; DetectLedge replaces it on a ledge.
            surfaceNormal = groundNormal;
            // If normal is 1 it means there is no slope, so there's no problem with detecting ledge
            // And we don't need to if there's a ledge because we're just going to walk
            if (groundNormal.y > .9999f)
            {
                standingOnLedge = false;
                return true;
            }

            standingOnLedge = DetectLedge();
        }
        else {
            // When airborne, a flat ground is assumed directly below, at the full distance.
            groundNormal = Vector3.up;
            groundPoint = point - transform.up * distance;
            standingOnLedge = false;
            surfaceNormal = groundNormal;
        }

        return isGrounded;
    }

    bool DetectLedge()
    {
        // Get the points now
        Vector3 playerPosition = transform.position;
        Vector3 playerUp = transform.up;
        Vector3 playerDown = -playerUp;
        // A 1 cm horizontal step from the hit point toward the player.
        Vector3 pointToGround = Vector3.ProjectOnPlane((playerPosition - _hitInfo.point).normalized * .01f, playerUp);
        // Reusing previous ray which hit the ground, now I project it from a bit above the ground that was just hit and get the normal
        Physics.Raycast(_hitInfo.point + pointToGround + playerUp * .01f, playerDown, out RaycastHit pointHit, Mathf.Infinity, groundMask, QueryTriggerInteraction.Ignore);

        // Ground within about 4 cm below the hit level means the surface continues under the
        // player, so it is not a ledge. A missed ray also returns here, since its distance is 0.
        if (pointHit.distance < .05f)
            return false;

        // pointToGround is 1 cm long, so the sample below lands 5 cm away from the hit point, with
        // the direction tilted by 80°.
        Vector3 pointForward = Quaternion.AngleAxis(-80, Vector3.Cross(pointToGround, playerUp)) * -pointToGround;

        Physics.Raycast(_hitInfo.point + pointForward * 5f, playerDown, out RaycastHit surfaceHit, Mathf.Infinity, groundMask, QueryTriggerInteraction.Ignore);

        surfaceNormal = surfaceHit.normal;

        return true;
    }

    void Awake() {
        groundMask = 1 << LayerMask.NameToLayer("Ground") | 1 << LayerMask.NameToLayer("Rocks");
    }
}
