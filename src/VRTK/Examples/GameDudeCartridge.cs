/*
 * Runs a monster-photo game. StartGame links the controller, hooks its buttons and, when no hunt
 * is in progress, places each monster at a distinct spot from a fixed table. Each button press
 * throws a ball from a ring of six reused objects. FindMonster returns the nearest active monster
 * within minDist on the ground plane. TakePicture counts a find and, once all monsters are found,
 * plays the fanfare and calls GetMonsterAchievement. EndGame and OnDisable unhook the buttons.
 */
using UnityEngine;

namespace VRTK.Examples
{
    public class GameDudeCartridge : MonoBehaviour
    {
        public Rigidbody rb;
        [HideInInspector]
        public BabyVRTK_GameDudeSnapDropZone snapDropScript;
        private GameDudeController gameDudeController;
        private BabyVRTK_GameDudeInteractive gameDudeInteractive;
        public Material gameCamera;

        [TooltipAttribute("List of pokemon prefabs")]
        public GameObject[] monsters;
        public GameObject pokeballPrefab;
        /// <summary>
        /// Index of the next slot in pokeballs to use; it wraps back to 0 after the last slot.
        /// </summary>
        private int ballNum;
        private float ballTimer;

        private bool releaseBall;
        /// <summary>
        /// Count of pictures taken; StartGame respawns the monsters and resets this only when it is
        /// 0 or equals the monster count.
        /// </summary>
        private int foundNum;
        public float minDist = 2.0f;
        private TextMesh counterText;
        private bool ready = true;
        private int lastLocation = -1;

        /// <summary>
        /// Candidate spawn spots; their count caps how many monsters SpawnMonster will place.
        /// </summary>
        private Vector3[] monsterLocations = {
            new Vector3(-3.492f, 0, -6.422f),
            new Vector3(4.010f, 0, 1.28f),
            new Vector3(13.696f, .229f, -6.643f),
            new Vector3(12.158f, 0f, -3.028f),
            new Vector3(4.46f, 0, -7.27f),
            new Vector3(6.031f, 0f, -0.05f),
            new Vector3(7.315f, 0, -1.885f),
            new Vector3(2.23f, 0f, -4.05f),
            new Vector3(-2.24f, 0f, -3.74f),
            new Vector3(9.461f, 0f, -6.487f),
        };

        /// <summary>
        /// Extra height per monster index; monsters past the fifth get no extra height.
        /// </summary>
        private float[] monsterY =
        {
            0f,
            0f,
            .012f,
            .012f,
            1f
        };

        /// <summary>
        /// Balls are created on first use and then reused in turn, so at most six exist at once.
        /// </summary>
        public GameObject[] pokeballs = new GameObject[6];

        private void OnLeftButtonPressed()
        {
            ReleaseBall();
        }

        private void OnLeftButtonReleased()
        {
        }

        private void OnRightButtonPressed()
        {
            ReleaseBall();
        }

        private void OnRightButtonReleased()
        {
        }

        /// <summary>
        /// Requires StartGame to have set gameDudeInteractive. Each call counts one find; with 5
        /// monsters, the fifth call triggers FinishGame.
        /// </summary>
        public void TakePicture()
        {
            gameDudeInteractive.PlayCameraFlash();
            foundNum++;
            SetCounterText();
            if (foundNum == monsters.Length)
            {
                FinishGame();
            }
        }

        public void FinishGame()
        {
            if (gameDudeInteractive != null)
            {
                gameDudeInteractive.PlayFanfareSound();
            }
            if (gameDudeController != null)
            {
                gameDudeController.GetMonsterAchievement();
            }
        }

        public GameObject FindMonster()
        {
            GameObject monster = null;
            float min = 10000;
            foreach (GameObject m in monsters)
            {
                if (m != null)
                {
                    Vector3 a = m.transform.position;
                    Vector3 b = gameObject.transform.position;
                    // Heights are zeroed so that only horizontal distance counts.
                    a.y = 0f;
                    b.y = 0f;
                    float distance = (a - b).magnitude;
                    if (m.activeSelf && distance < min)
                    {
                        min = distance;
                        monster = m;
                    }
                }
            }
            // Only the nearest active monster is tested against minDist: with minDist 2, a nearest
            // monster at 1.5 is returned, and a nearest one at 2.5 gives null.
            if (min > minDist)
            {
                monster = null;
            }
            return monster;
        }

        public void SpawnMonster()
        {
            // With more monsters than spawn spots, nothing is placed at all.
            if (monsters.Length <= monsterLocations.Length)
            {
                for (int i = 0; i < monsters.Length; i++)
                {
                    if (monsters[i] != null)
                    {
                        // Rerolls until CheckMonsterLoc accepts the spot, so each monster lands on
                        // a table position not held by an earlier active monster in the array.
                        int rand = UnityEngine.Random.Range(0, monsterLocations.Length);
                        while (!CheckMonsterLoc(monsterLocations[rand], i))
                        {
                            rand = UnityEngine.Random.Range(0, monsterLocations.Length);
                        }
                        Vector3 Loc = monsterLocations[rand];
                        // Only y is offset, so x stays the exact table value that CheckMonsterLoc
                        // compares.
                        Loc.y += i < monsterY.Length ? monsterY[i] : 0f;
                        monsters[i].gameObject.transform.position = Loc;
                        monsters[i].SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when an earlier active monster, at an index below startPos, already sits
        /// at loc's x. Spots are told apart by x alone, using exact float equality.
        /// </summary>
        public bool CheckMonsterLoc(Vector3 loc, int startPos)
        {
            bool locked = true;
            for (int i = 0; i < startPos; i++)
            {
                if (monsters[i] != null && monsters[i].activeSelf)
                {
                    if ((monsters[i].transform.position.x == loc.x))
                    {
                        locked = false;
                        break;
                    }
                }
            }

            return locked;
        }

        public void ReleaseBall()
        {
            // The slot is filled from pokeballPrefab on the first lap. On later laps the existing
            // ball is moved back and its MonsterCatcher, if it has one, is reset.
            if (pokeballs[ballNum] == null)
            {
                pokeballs[ballNum] = GameObject.Instantiate(pokeballPrefab);
            }
            else
            {
                MonsterCatcher catcher = pokeballs[ballNum].GetComponent<MonsterCatcher>();
                if (catcher != null)
                {
                    catcher.ResetCatcher();
                }
            }

            // Places the ball 0.3 units behind this object along its forward axis, facing the same
            // way.
            pokeballs[ballNum].transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z) + transform.forward * -.3f;
            pokeballs[ballNum].transform.rotation = transform.rotation;
            ballNum++;

            if (ballNum == pokeballs.Length)
            {
                ballNum = 0;
            }
        }

        public void SetCounterText()
        {
            if (counterText != null)
            {
                // Shows found over total, such as 3/8; does nothing until StartGame has found the
                // counter's TextMesh.
                counterText.text = "" + foundNum + "/" + monsters.Length;
            }
        }

        public void StartGame(BabyVRTK_GameDudeInteractive interactive)
        {
            gameDudeInteractive = interactive;
            gameDudeController = interactive.controllerScript;
            // The interactive must expose a controllerScript whose counter holds a TextMesh.
            counterText = gameDudeController.counter.GetComponent<TextMesh>();

            // Handlers added here stay until UnbindEvents runs from EndGame or OnDisable.
            BindEvents();
            foreach (GameObject m in monsters)
            {
                if (m != null)
                {
                    GameDudeMonster monster = m.GetComponent<GameDudeMonster>();
                    if (monster != null)
                    {
                        monster.SetGame(true, transform, gameObject);
                    }
                }
            }
            // A partly finished hunt keeps its monsters and its count; only a fresh or completed
            // hunt is reshuffled and reset to zero.
            if (foundNum == monsters.Length || foundNum == 0)
            {
                SpawnMonster();
                foundNum = 0;
                SetCounterText();
            }
        }

        public void EndGame()
        {
            // Unbinds before clearing gameDudeController, because UnbindEvents needs the
            // controller to remove the handlers.
            UnbindEvents();
            gameDudeController = null;

            foreach (GameObject m in monsters)
            {
                if (m != null)
                {
                    GameDudeMonster monster = m.GetComponent<GameDudeMonster>();
                    if (monster != null)
                    {
                        monster.SetGame(false, transform, gameObject);
                    }
                }
            }
        }

        private void BindEvents()
        {
            gameDudeController.OnLeftButtonDown += OnLeftButtonPressed;
            gameDudeController.OnLeftButtonUp += OnLeftButtonReleased;
            gameDudeController.OnRightButtonDown += OnRightButtonPressed;
            gameDudeController.OnRightButtonUp += OnRightButtonReleased;
        }

        private void UnbindEvents()
        {
            if (gameDudeController != null)
            {
                gameDudeController.OnLeftButtonDown -= OnLeftButtonPressed;
                gameDudeController.OnLeftButtonUp -= OnLeftButtonReleased;
                gameDudeController.OnRightButtonDown -= OnRightButtonPressed;
                gameDudeController.OnRightButtonUp -= OnRightButtonReleased;
            }
        }

        private void OnDisable()
        {
            // After EndGame the controller is null, so this removes nothing.
            UnbindEvents();
        }
    }
}
