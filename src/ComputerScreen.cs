/*
 * Alternates a material's main texture x offset between 0 and 0.5 every speed seconds once
 * started; disabling cancels the repeat.
 */
using UnityEngine;
using UnityEngine.UI;
public class ComputerScreen : MonoBehaviour
{
	public Material computerFaceMaterial;
	Vector2 faceOffset = new Vector2(0.5f,0f);

	void OnDisable()
	{
		CancelInvoke();
	}
	public void AnimateComputerScreen(float speed)
	{
		faceOffset.x =0;
		InvokeRepeating("ToggleFace",speed,speed);
	}
	void ToggleFace()
	{
		computerFaceMaterial.SetTextureOffset("_MainTex",faceOffset);
		if(faceOffset.x!=0)
		{
			faceOffset.x = 0;
		}else
		{
			faceOffset.x = .5f;
		}
	}
}
