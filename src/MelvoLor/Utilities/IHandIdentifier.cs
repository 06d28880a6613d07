namespace MelvoLor.Utilities
{
    /// <summary>
    /// Tells which hand a hand collider belongs to.
    /// </summary>
    public interface IHandIdentifier
    {
        bool IsLeftHand { get; }
    }
}
