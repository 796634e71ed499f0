// Stand-in for UnityEngine.Rigidbody, ForceMode and RigidbodyConstraints: no gravity and no collision
// response; forces change the velocity, and Physics.Step moves the body by its velocity each fixed step.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112
    }

    public partial class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
        }
        public Vector3 velocity { get; set; }
        /// <summary>Radians per second about each world axis.</summary>
        public Vector3 angularVelocity { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) velocity += Change(force, mode);
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);

        /// <summary>The body's inertia is taken as its mass about every axis.</summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            // Torque adds to the angular velocity with no upper limit in this stub, unlike Unity,
            // which clamps a body's spin to its maxAngularVelocity.
            if (!isKinematic) angularVelocity += Change(torque, mode);
        }

        private Vector3 Change(Vector3 f, ForceMode mode)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: return f * (Time.fixedDeltaTime / m);
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                case ForceMode.Impulse: return f / m;
                default: return f;
            }
        }

        /// <summary>One fixed step: moves and turns the transform by the velocities, minus the frozen axes.</summary>
        internal void Move(float dt)
        {
            var c = constraints;
            var v = velocity;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            var w = angularVelocity;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            var t = transform;
            if (v.x != 0f || v.y != 0f || v.z != 0f) t.position += v * dt;
            float angle = w.magnitude * dt;
            if (angle > 0f)
            {
                var axis = w / w.magnitude * MathF.Sin(angle / 2f);
                t.rotation = new Quaternion(axis.x, axis.y, axis.z, MathF.Cos(angle / 2f)) * t.rotation;
            }
        }
    }
}
