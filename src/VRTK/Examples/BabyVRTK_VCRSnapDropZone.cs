/*
 * Drop zone for the VCR's tape. When a tape snaps in, the zone deactivates otherSnap, caches the
 * tape's components and clips, makes the tape ungrabbable and invisible, and calls TapeInsert on
 * the VCR. Unsnapping reactivates otherSnap, shows the tape, cross-fades the VCR to its closed
 * state, clears tapeIn and drops the cached references.
 */
using UnityEngine;
using VRTK;
using UnityEngine.Video;

namespace VRTK.Examples
{
	public class BabyVRTK_VCRSnapDropZone : VRTK_SnapDropZone
	{	
		public BabyVRTK_VCRInteractive vCRInteractive;
		public GameObject otherSnap;
		public Material standInTape;
		[HideInInspector]
		public VRTK_InteractableObject interactableObject;
		
		[HideInInspector]
		public VCRTape vCRTape;
		

		[HideInInspector]
		public VideoClip tempVideoClip;
		[HideInInspector]
		public AudioClip tempAudioClip;
		[HideInInspector]
		public GameObject snapObj;
		
		[HideInInspector]
		public MeshRenderer meshRenderer;

		private Material tempTapeMaterial;
		
        public override void OnObjectSnappedToDropZone(SnapDropZoneEventArgs e){
            base.OnObjectSnappedToDropZone(e);
            otherSnap.SetActive(false);
            snapObj = GetCurrentSnappedObject().gameObject;				
            meshRenderer = snapObj.GetComponent<MeshRenderer>();								
						
			tempTapeMaterial = snapObj.GetComponent<Renderer>().material;
			vCRTape = snapObj.GetComponent<VCRTape>();
			interactableObject = snapObj.GetComponent<VRTK_InteractableObject>();
			tempVideoClip = vCRTape.videoClip;
			tempAudioClip = vCRTape.audioClip;
			// The tape stays ungrabbable until the VCR is used to eject it, which sets isGrabbable
			// back through this cached reference.
			interactableObject.isGrabbable = false;
			meshRenderer.enabled = false;
			vCRInteractive.TapeInsert();
			
        }
		public override void OnObjectUnsnappedFromDropZone(SnapDropZoneEventArgs e){
            base.OnObjectUnsnappedFromDropZone(e);
            otherSnap.SetActive(true);
			// Uses the renderer cached at snap time, so an unsnap must follow a snap.
			meshRenderer.enabled = true;
			vCRInteractive.anim.CrossFade("Furniture_VCR_Closed", 0);
			vCRInteractive.tapeIn = false;
			tempVideoClip = null;
			tempAudioClip = null;
			meshRenderer = null;
			snapObj = null;

        }
		

    }
}
