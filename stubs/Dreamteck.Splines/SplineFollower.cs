// Replacement of the Dreamteck spline library: the followers that ride a SplineComputer's path.
using UnityEngine;

namespace Dreamteck.Splines
{
    public class SplineResult
    {
        public double percent;
    }

    public class SplineUser : MonoBehaviour
    {
        [SerializeField] private SplineComputer _computer;

        public SplineComputer computer
        {
            get => _computer;
            set => _computer = value;
        }

        public double clampedPercent => System.Math.Clamp(percent, 0, 1);

        internal virtual double percent => 0;
    }

    public class SplineTracer : SplineUser
    {
        protected SplineResult _result = new SplineResult();

        internal override double percent => _result.percent;

        public virtual void SetPercent(double percent, bool checkTriggers = false)
        {
            _result.percent = System.Math.Clamp(percent, 0, 1);
            Place();
        }

        // Puts the object at the path's position for its percent, facing along the path.
        internal void Place()
        {
            if (computer == null)
            {
                return;
            }
            transform.position = computer.Evaluate(_result.percent, out Vector3 direction);
            if (direction.magnitude > 0)
            {
                transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
            }
        }
    }

    public class SplineFollower : SplineTracer
    {
        public bool autoFollow = true;
        [SerializeField] private float _followSpeed = 1f;

        // Units along the path per second.
        public float followSpeed
        {
            get => _followSpeed;
            set => _followSpeed = value;
        }

        public virtual void SetAutoFollow(bool set)
        {
            autoFollow = set;
        }

        public void StartAutoFollow()
        {
            SetAutoFollow(true);
        }

        public void Restart(double startPosition = 0)
        {
            SetPercent(startPosition);
        }

        // Travels a distance along the path (back when negative): round and on along a loop, up to the ends of an open path.
        public virtual void Move(float distance)
        {
            float length = computer != null ? computer.length : 0;
            if (length <= 0)
            {
                return;
            }
            double percent = _result.percent + distance / length;
            if (computer.closed)
            {
                percent -= System.Math.Floor(percent);
            }
            SetPercent(percent);
        }

        private void Update()
        {
            if (autoFollow)
            {
                Move(followSpeed * Time.deltaTime);
            }
        }
    }
}
