using UnityEngine;

/// <summary>
/// Moves the character itself each FixedUpdate: horizontal velocity follows the desired one,
/// gravity pulls while airborne, and GroundDetection keeps it standing on the ground it finds.
/// </summary>
public class CharacterMovement : MonoBehaviour {
    public float maxMoveSpeed = 8f;
    public float gravity = 9.81f;
    public Vector3 velocity;
    GroundDetection groundDetection;

    public bool isGrounded {
        get { return groundDetection.isGrounded; }
    }

    public bool detectGround {
        get { return groundDetection.detectGround; }
        set { groundDetection.detectGround = value; }
    }

    // Speed along the character's facing; negative when moving backwards.
    public float forwardSpeed {
        get { return Vector3.Dot(velocity, transform.forward); }
    }

    void Awake() {
        groundDetection = GetComponent<GroundDetection>();
    }

    public void Move(Vector3 desiredVelocity, float acceleration, float friction) {
        Vector3 desired = Vector3.ClampMagnitude(desiredVelocity.onlyXZ(), maxMoveSpeed);
        Vector3 horizontal = velocity.onlyXZ();
        // Without input the character slows by friction; with input it speeds toward the desired velocity.
        if (desired.isZero())
            horizontal = Vector3.Lerp(horizontal, Vector3.zero, friction * Time.deltaTime);
        else
            horizontal = Vector3.MoveTowards(horizontal, desired, acceleration * Time.deltaTime);
        velocity = horizontal + Vector3.up * velocity.y;
    }

    public void Rotate(Vector3 direction, float angularSpeed) {
        direction = direction.onlyXZ();
        if (direction.isZero()) return;
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), angularSpeed * Time.deltaTime);
    }

    public void ApplyVerticalImpulse(float impulse) {
        velocity.y = impulse;
    }

    public void ApplyForce(Vector3 force, ForceMode forceMode) {
        // Only ForceMode.Acceleration is used: a change of velocity per second, with no mass.
        velocity += force * Time.deltaTime;
    }

    void FixedUpdate() {
        if (!isGrounded) velocity.y -= gravity * Time.deltaTime;
        transform.position += velocity * Time.deltaTime;

        // Landing or walking: the feet are put on the ground point found below.
        if (groundDetection.DetectGround() && velocity.y <= 0) {
            velocity.y = 0;
            Vector3 position = transform.position;
            position.y = groundDetection.groundPoint.y;
            transform.position = position;
        }
    }
}
