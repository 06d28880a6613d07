/*
 * Opens a fixed external web page when Website is called.
 */
using UnityEngine;
using UnityEngine.UI;


public class wwwButton : MonoBehaviour
{
	public void Website()
	{
		Application.OpenURL("https://www.studio.example");
	}
}
