namespace MelvoLor.OrderedWaypointSystem.Waypoints
{
    /// <summary>
    /// A waypoint visual that shows or hides its floor marker after it has been moved.
    /// </summary>
    public interface IWaypointVisualBase
    {
        void CheckBase();
    }
}
