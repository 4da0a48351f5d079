/*
 * On click, calls a method on the target by its name, either as a coroutine or through Invoke with
 * no delay.
 */
using UnityEngine;

public class MethodCallerOnClick : MonoBehaviour 
{
	public MonoBehaviour scriptWithMethod;
	public string methodToInvoke;
	public bool startingCoroutine;

	void OnClick()
	{
		if (startingCoroutine == true)
		{
			this.scriptWithMethod.StartCoroutine(this.methodToInvoke);
		}
		else
		{
			this.scriptWithMethod.Invoke(this.methodToInvoke, 0f);
		}
	}
}
