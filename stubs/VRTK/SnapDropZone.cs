// Replacement of the VRTK toolkit: the snap drop zone, which holds an interactable released inside it
using System.Collections.Generic;
using UnityEngine;

namespace VRTK
{
    public struct SnapDropZoneEventArgs
    {
        public GameObject snappedObject;
    }

    public delegate void SnapDropZoneEventHandler(object sender, SnapDropZoneEventArgs e);

    /// <summary>
    /// An interactable let go of while its colliders overlap the zone's colliders snaps: it
    /// becomes a kinematic child of the zone at the zone's position and rotation, until
    /// ForceUnsnap, a hand grabs it out or it leaves the zone. The zone hears of each release from the grabbing hand,
    /// so subclasses may declare their own Update or trigger messages.
    /// </summary>
    public class VRTK_SnapDropZone : MonoBehaviour
    {
        static readonly List<VRTK_SnapDropZone> enabledZones = new List<VRTK_SnapDropZone>();

        public event SnapDropZoneEventHandler ObjectSnappedToDropZone;
        public event SnapDropZoneEventHandler ObjectUnsnappedFromDropZone;

        protected GameObject currentSnappedObject;

        VRTK_InteractableObject snappedScript;
        Transform previousParent;
        bool previousKinematic;

        static VRTK_SnapDropZone()
        {
            Host.Cleared += enabledZones.Clear;
        }

        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
            if (!enabledZones.Contains(this))
            {
                enabledZones.Add(this);
            }
        }

        protected virtual void OnDisable()
        {
            enabledZones.Remove(this);
        }

        public virtual GameObject GetCurrentSnappedObject()
        {
            return currentSnappedObject;
        }

        /// <summary>Snaps the object into this empty zone, releasing it from any hand first.</summary>
        public virtual void ForceSnap(GameObject objectToSnap)
        {
            VRTK_InteractableObject script = objectToSnap != null ? objectToSnap.GetComponentInParent<VRTK_InteractableObject>() : null;
            if (script == null)
            {
                return;
            }
            script.ForceReleaseGrab();
            if (currentSnappedObject == null && !enabledZones.Exists(zone => zone != null && zone.snappedScript == script))
            {
                Snap(script);
            }
        }

        public virtual void ForceUnsnap()
        {
            GameObject snapped = currentSnappedObject;
            if (Release())
            {
                OnObjectUnsnappedFromDropZone(SetSnapDropZoneEvent(snapped));
            }
        }

        /// <summary>Lets go of the snapped object, giving back its parent and kinematic state.</summary>
        bool Release()
        {
            VRTK_InteractableObject script = snappedScript;
            currentSnappedObject = null;
            snappedScript = null;
            if (script == null)
            {
                return false;
            }
            script.InteractableObjectGrabbed -= SnappedObjectGrabbed;
            script.transform.SetParent(previousParent, true);
            script.isKinematic = previousKinematic;
            return true;
        }

        public virtual void OnObjectSnappedToDropZone(SnapDropZoneEventArgs e)
        {
            ObjectSnappedToDropZone?.Invoke(this, e);
        }

        /// <summary>Raises the event; reporting the object that the zone holds also frees the zone.</summary>
        public virtual void OnObjectUnsnappedFromDropZone(SnapDropZoneEventArgs e)
        {
            if (e.snappedObject != null && e.snappedObject == currentSnappedObject)
            {
                Release();
            }
            ObjectUnsnappedFromDropZone?.Invoke(this, e);
        }

        /// <summary>The object's interactable object when it has one whose grab state is grabState (unless not checked), else null.</summary>
        protected virtual GameObject ValidSnapObject(GameObject checkObject, bool grabState, bool checkGrabState = true)
        {
            VRTK_InteractableObject script = checkObject != null ? checkObject.GetComponentInParent<VRTK_InteractableObject>() : null;
            if (script == null || (checkGrabState && script.IsGrabbed() != grabState))
            {
                return null;
            }
            return script.gameObject;
        }

        protected virtual SnapDropZoneEventArgs SetSnapDropZoneEvent(GameObject interactableObject)
        {
            return new SnapDropZoneEventArgs { snappedObject = interactableObject };
        }

        /// <summary>A snapped object that leaves the zone without being held is unsnapped.</summary>
        protected virtual void OnTriggerExit(Collider collider)
        {
            if (snappedScript != null && !snappedScript.IsGrabbed() && collider.GetComponentInParent<VRTK_InteractableObject>() == snappedScript)
            {
                ForceUnsnap();
            }
        }

        /// <summary>Called when a hand lets go of the object: the first empty enabled zone it overlaps takes it.</summary>
        internal static void Released(VRTK_InteractableObject script)
        {
            foreach (VRTK_SnapDropZone zone in enabledZones.ToArray())
            {
                if (zone != null && zone.isActiveAndEnabled && zone.currentSnappedObject == null
                    && zone.ValidSnapObject(script.gameObject, false) != null && zone.Overlaps(script))
                {
                    zone.Snap(script);
                    return;
                }
            }
        }

        bool Overlaps(VRTK_InteractableObject script)
        {
            foreach (Collider own in GetComponents<Collider>())
            {
                foreach (Collider other in script.GetComponentsInChildren<Collider>())
                {
                    if (own.enabled && other.enabled && own.bounds.Intersects(other.bounds))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        void Snap(VRTK_InteractableObject script)
        {
            currentSnappedObject = script.gameObject;
            snappedScript = script;
            previousParent = script.transform.parent;
            previousKinematic = script.isKinematic;
            script.isKinematic = true;
            script.transform.SetParent(transform, true);
            script.transform.position = transform.position;
            script.transform.rotation = transform.rotation;
            script.InteractableObjectGrabbed += SnappedObjectGrabbed;
            OnObjectSnappedToDropZone(SetSnapDropZoneEvent(script.gameObject));
        }

        void SnappedObjectGrabbed(object sender, InteractableObjectEventArgs e)
        {
            ForceUnsnap();
        }
    }
}
