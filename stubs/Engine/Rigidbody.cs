// Stand-in for the engine's Rigidbody (not the engine): moved by velocity and angularVelocity each physics step.
using System.Collections.Generic;
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> All = new List<Rigidbody>();
        public Rigidbody() { All.Add(this); }
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1, drag, angularDrag = 0.05f;
        public bool useGravity = true, isKinematic;
        public RigidbodyConstraints constraints;
        /// <summary>
        /// Interpolation and the collision detection mode are only stored, and Step reads neither.
        /// The engine uses them to smooth drawn motion and to sweep fast bodies.
        /// </summary>
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        Vector3 accel, deltaV;
        Vector3? movePos; Quaternion? moveRot;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: accel += force / mass; break;
                case ForceMode.Acceleration: accel += force; break;
                case ForceMode.Impulse: deltaV += force / mass; break;
                default: deltaV += force; break;
            }
        }
        public void MovePosition(Vector3 position) => movePos = position;
        public void MoveRotation(Quaternion rotation) => moveRot = rotation;
        /// <summary>
        /// Sets the centre to zero, the body's local origin. The engine recomputes the centre from
        /// the attached colliders.
        /// </summary>
        public void ResetCenterOfMass() => centerOfMass = Vector3.zero;

        static Vector3 Free(Vector3 v, RigidbodyConstraints c, int xBit) => new Vector3(
            ((int)c & xBit) != 0 ? 0 : v.x, ((int)c & xBit * 2) != 0 ? 0 : v.y, ((int)c & xBit * 4) != 0 ? 0 : v.z);

        // Pending MovePosition/MoveRotation first; then, unless kinematic: gravity, forces, drag, constraints,
        // and the move (angularVelocity in rad/s about world axes).
        internal void Step(float dt)
        {
            Transform t = transform;
            if (movePos.HasValue) t.position = movePos.Value;
            if (moveRot.HasValue) t.rotation = moveRot.Value;
            movePos = null; moveRot = null;
            if (!isKinematic)
            {
                velocity = Free((velocity + ((useGravity ? Physics.gravity : Vector3.zero) + accel) * dt + deltaV) / (1 + drag * dt), constraints, 2);
                angularVelocity = Free(angularVelocity / (1 + angularDrag * dt), constraints, 16);
                t.position += velocity * dt;
                float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
                if (angle > 0) t.rotation = Quaternion.AngleAxis(angle, angularVelocity) * t.rotation;
            }
            accel = deltaV = Vector3.zero;
        }
    }
}
