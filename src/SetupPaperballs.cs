using UnityEngine;

public class SetupPaperballs : MonoBehaviour
{
	public GameObject[] paperballs;
	// Start is called before the first frame update
	void Start()
	{
		Init();
	}
	void Init()
	{
		for (int i = 0; i < paperballs.Length; i++)
		{
			// Each call adds another ActiveObject, so running Init twice duplicates the
			// components.
			paperballs[i].AddComponent<ActiveObject>();
		}
	}

	// Update is called once per frame
	void Update()
	{

	}
}
