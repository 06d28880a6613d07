namespace MelvoLor.Interactables.Equipment
{
    /// <summary>
    /// A part of a wearable object that is told when the object is put on and taken off.
    /// </summary>
    public interface IEquippable
    {
        void OnEquipped();
        void OnUnequipped();
    }
}
