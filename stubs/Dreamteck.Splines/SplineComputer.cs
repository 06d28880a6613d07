// Replacement of the Dreamteck spline library: a path of straight segments through its points, and the cars registered on it.
using System.Collections.Generic;
using UnityEngine;

namespace Dreamteck.Splines
{
    public struct SplinePoint
    {
        public Vector3 position;

        public void SetPosition(Vector3 pos)
        {
            position = pos;
        }
    }

    public class SplineComputer : MonoBehaviour
    {
        public enum Space { World }

        // A car closer than this (in units along the path) behind another one collides with it.
        const float CarGap = 0.3f;

        [SerializeField] private SplinePoint[] points = new SplinePoint[0];
        private readonly List<GameObject> followers = new List<GameObject>();

        public int pointCount => points.Length;

        public SplinePoint GetPoint(int index, Space mode = Space.World)
        {
            return points[index];
        }

        // An index past the end lengthens the path, the new points all taking this one.
        public void SetPoint(int index, SplinePoint point, Space mode = Space.World)
        {
            for (int i = points.Length; i <= index; i++)
            {
                points = [.. points, point];
            }
            points[index] = point;
        }

        public bool CheckPosition(double percent)
        {
            return points.Length > 1 && percent >= 0 && percent <= 1;
        }

        public void AddFollower(GameObject follower)
        {
            if (!followers.Contains(follower))
            {
                followers.Add(follower);
            }
        }

        public void RemoveFollower(GameObject follower)
        {
            followers.Remove(follower);
        }

        // The registered car nearest ahead of this one, or null.
        public GameObject CarInFront(GameObject car)
        {
            GameObject front = null;
            double best = double.MaxValue;
            foreach (GameObject other in followers)
            {
                double gap = Gap(car, other);
                if (gap < best)
                {
                    best = gap;
                    front = other;
                }
            }
            return front;
        }

        public bool CarCollision(GameObject car)
        {
            GameObject front = CarInFront(car);
            return front != null && Gap(car, front) * length < CarGap;
        }

        // How far (as a percent) other rides ahead of car on this path; MaxValue when it is not ahead.
        private double Gap(GameObject car, GameObject other)
        {
            SplineFollower a = car != null ? car.GetComponent<SplineFollower>() : null;
            SplineFollower b = other != null ? other.GetComponent<SplineFollower>() : null;
            if (a == null || b == null || other == car || b.computer != this)
            {
                return double.MaxValue;
            }
            double gap = b.clampedPercent - a.clampedPercent;
            if (gap < 0 && closed)
            {
                gap += 1;
            }
            return gap > 0 ? gap : double.MaxValue;
        }

        internal float length
        {
            get
            {
                float sum = 0;
                for (int i = 1; i < points.Length; i++)
                {
                    sum += (points[i].position - points[i - 1].position).magnitude;
                }
                return sum;
            }
        }

        // A path that ends where it starts is a loop.
        internal bool closed => points.Length > 2 && (points[0].position - points[points.Length - 1].position).magnitude < 0.001f;

        // The world position at a percent of the path's length, and the direction of travel there.
        internal Vector3 Evaluate(double percent, out Vector3 direction)
        {
            direction = Vector3.zero;
            if (points.Length == 0)
            {
                return transform.position;
            }
            float left = (float)(System.Math.Clamp(percent, 0, 1) * length);
            for (int i = 1; i < points.Length; i++)
            {
                Vector3 from = points[i - 1].position;
                float segment = (points[i].position - from).magnitude;
                if (segment <= 0)
                {
                    continue;
                }
                direction = (points[i].position - from) / segment;
                if (left <= segment)
                {
                    return from + direction * left;
                }
                left -= segment;
            }
            return points[points.Length - 1].position;
        }
    }
}
