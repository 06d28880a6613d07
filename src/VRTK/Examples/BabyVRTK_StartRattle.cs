/*
 * Starting to use this object sets up the player. With the headset faded out, it resets the crawl
 * height and teleports the player to teleportLocation. One random index then picks both the family
 * frame mesh and the material for both hands. The view fades back in, and the tutorial and the
 * game start script are started.
 */
using UnityEngine;
using VRTK;

namespace VRTK.Examples {
    public class BabyVRTK_StartRattle : BabyVRTK_InteractiveObject {
        [SerializeField]
        CrawlTutorial tutorial;
        [SerializeField]
        HeadsetSpecificStart startScript;

        public GameObject toggleObject;

        public Transform teleportLocation;

        public Renderer leftRenderer,
                        rightRenderer;

        public Material[] allHandMaterial;
        public MeshFilter familyFrameObj;
        public Mesh[] familyFrameMesh;
        private Material handMaterial;

        private int currentHand = 0;

        public override void StartUsing(VRTK_InteractUse currentUsingObject = null) {
            base.StartUsing(currentUsingObject);
            SetupPlayer();
        }

        public void SetupPlayer() {
            BabyParts.HeadsetFader.FadeOut();
            BabyParts.CrawlComponent.InitializeCrawlHeight();
            BabyParts.CrawlComponent.Teleport(teleportLocation, true);

            // familyFrameMesh needs at least as many entries as allHandMaterial, because the same
            // index picks from both.
            currentHand = Random.Range(0, allHandMaterial.Length);
            familyFrameObj.mesh = familyFrameMesh[currentHand];
            handMaterial = allHandMaterial[currentHand];
            leftRenderer.material = handMaterial;
            rightRenderer.material = handMaterial;

            BabyParts.HeadsetFader.FadeIn();

            tutorial.Initialize();

            startScript.GameStart();
        }
    }
}
