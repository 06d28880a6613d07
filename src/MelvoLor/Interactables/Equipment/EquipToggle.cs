using UnityEngine;

namespace MelvoLor.Interactables.Equipment
{
    /// <summary>
    /// Shows toggleObjects while the object is worn and hides them when it is taken off.
    /// </summary>
    public class EquipToggle : MonoBehaviour, IEquippable
    {
        public GameObject[] toggleObjects;

        public void OnEquipped()
        {
            SetObjects(true);
        }

        public void OnUnequipped()
        {
            SetObjects(false);
        }

        private void SetObjects(bool active)
        {
            foreach (GameObject obj in toggleObjects)
            {
                obj.SetActive(active);
            }
        }
    }
}
