using Dreamteck.Splines;
using UnityEngine;
using VRTK;

/// <summary>
/// Extended version of SplineFollower specific for the car
/// </summary>
public class DeloreanSplineFollower : SplineFollower
{
    /// <summary>
    /// Spline follower for the toy car: fires the ramp effect early in the lap and picks a random
    /// teleport point.
    /// </summary>
    [Tooltip("Effect that plays on the ramp when car is at the beginning of the track")]
    public ParticleSystem fireEffect;
    [Tooltip("Effect attached to the car that plays when it teleports")]
    public ParticleSystem blinkEffect;

    private double _teleportPoint = 0.75;

    public override void Move(float distance)
    {
        base.Move(distance);
        
        //Play ramp fire effect when its time
        if (_result.percent > 0.05 && _result.percent < 0.06)
        {
            fireEffect.Play();
        }
        //Choose a teleport point when its almost time
        if (_result.percent >= 0.06 && _result.percent < 0.08)
        {
            _teleportPoint = RandomPercent();
            // Up to five retries for a point that passes CheckPosition; after that the last pick
            // is kept.
            for (int i = 0; !computer.CheckPosition(_teleportPoint) && i < 5; i++)
            {
                _teleportPoint = RandomPercent();
            }
        }
    }
    
    public override void SetAutoFollow(bool set)
    {
        base.SetAutoFollow(set);
    }

    public double RandomPercent()
    {
        // Teleport points fall between 60% and 80% of the track.
        return Random.Range(0.6f, 0.8f);
    }
}
