/*
 * Opens the Url set in the Inspector through Application.OpenURL when Open is called.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour
{
	public string Url;

	public void Open()
	{
		Application.OpenURL(Url);
	}
}
