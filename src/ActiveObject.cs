using UnityEngine;

public class ActiveObject : MonoBehaviour
{

	/// <summary>
	/// Position holder; SetupPaperballs adds one to each paper ball at runtime.
	/// </summary>
	public Vector3 originalPosition;
	public Vector3 currentPosition;
	// Start is called before the first frame update
	void Start()
	{
	}

	public void Init(string[] objectProperties)
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
