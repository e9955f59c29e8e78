// Stand-in for the Standard Assets FirstPersonController with the game's additions: moves and turns the player from the values its bridges set.
using System;
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    [Serializable]
    public class MouseLook
    {
        public float MouseXAxis;
        public float MouseYAxis;
    }

    public class FirstPersonController : MonoBehaviour
    {
        [SerializeField] private float m_WalkSpeed = 5f;
        [SerializeField] private float m_RunSpeed = 10f;
        [SerializeField] private float m_JumpSpeed = 10f;
        [SerializeField] private float m_GravityMultiplier = 2f;
        [SerializeField] private Camera m_Camera;
        [SerializeField] private MouseLook m_MouseLook = new MouseLook();

        private float m_GroundY, m_VerticalSpeed, m_Pitch;
        private bool m_Grounded = true;

        public MouseLook MouseLook => m_MouseLook;
        public bool IsWalking { get; set; } = true;
        public bool Jump { get; set; }
        public Vector2 Movement { get; set; }
        public bool LockRotation { get; set; }

        private void Awake()
        {
            if (m_Camera == null) m_Camera = GetComponentInChildren<Camera>();
        }

        private void Start()
        {
            m_GroundY = transform.position.y;
            float pitch = m_Camera != null ? m_Camera.transform.localEulerAngles.x : 0f;
            m_Pitch = pitch > 180f ? pitch - 360f : pitch;
        }

        private void Update()
        {
            if (LockRotation) return;
            transform.rotation = Quaternion.AngleAxis(m_MouseLook.MouseXAxis, Vector3.up) * transform.rotation;
            if (m_Camera == null) return;
            m_Pitch = Mathf.Clamp(m_Pitch - m_MouseLook.MouseYAxis, -90f, 90f);
            m_Camera.transform.localRotation = Quaternion.Euler(m_Pitch, 0f, 0f);
        }

        private void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            Vector2 input = Movement;
            if (input.sqrMagnitude > 1f) input = input / input.magnitude;
            Vector3 forward = transform.forward, right = transform.right;
            forward.y = 0f;
            right.y = 0f;
            Vector3 move = (right.normalized * input.x + forward.normalized * input.y) * (IsWalking ? m_WalkSpeed : m_RunSpeed);

            if (m_Grounded && Jump)
            {
                m_VerticalSpeed = m_JumpSpeed;
                m_Grounded = false;
                Jump = false;
            }
            if (!m_Grounded) m_VerticalSpeed += Physics.gravity.y * m_GravityMultiplier * dt;

            // The position is set directly, with no collisions. The ground is the flat height the
            // player started at. The Standard Assets controller instead moves through a
            // CharacterController and lands on colliders.
            Vector3 p = transform.position + move * dt;
            p.y += m_VerticalSpeed * dt;
            if (p.y <= m_GroundY)
            {
                p.y = m_GroundY;
                m_VerticalSpeed = 0f;
                m_Grounded = true;
            }
            transform.position = p;
        }

        public void ResetMovement()
        {
            Movement = Vector2.zero;
            Jump = false;
            m_VerticalSpeed = 0f;
        }

        public override string Describe() =>
            (IsWalking ? "walking" : "running") + (m_Grounded ? " grounded" : " airborne") + (LockRotation ? " rotation-locked" : "");
    }
}
