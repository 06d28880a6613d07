using UnityEngine;

namespace MelvoLor.OrderedWaypointSystem.ManagerModules.Timers
{
    [AddComponentMenu("Ordered Waypoint System/Manager Modules/Timers/ Timer Text Mesh")]
    /// <summary>
    /// A module to visualize a timer from <see cref="OrderedWaypointBaseTimeLimit"/> as a <see cref="TextMesh"/>.
    /// </summary>
    public class OrderedWaypointTimerTextMesh : OrderedWaypointBaseTimerVisual
    {
        /// <summary>
        /// The text mesh this timer will write to.
        /// </summary>
        [SerializeField]
        private TextMesh counter;

        /// <summary>
        /// Finds the TextMesh in order: the inspector field, this object, then its children.
        /// Without one, the component removes itself.
        /// </summary>
        private void Awake()
        {
            if (counter == null)
            {
                // Auto Assign
                counter = GetComponent<TextMesh>();
                if (counter == null)
                {
                    counter = GetComponentInChildren<TextMesh>();
                    if (counter == null)
                    {
                        Debug.LogError("No suitable TextMesh found on " + gameObject.name + ". Please assign in editor. This Component will self-destruct.");
                        Destroy(this);
                        return;
                    }
                }
            }
        }

        public override void UpdateVisual(float value)
        {
            // Rounds to the nearest whole second, so 2.5 remaining shows as 2 because of banker's
            // rounding.
            int _value = Mathf.RoundToInt(value);

            counter.text = _value.ToString();
        }
    }
}
