/*
 * Captures the UI camera's view as a PNG under the persistent data path. CaptureScreen sets the
 * path and starts a coroutine that waits for the end of the frame. It then renders the camera into
 * a screen-sized texture, reads the pixels back, writes the PNG and destroys the temporary
 * textures.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using ICSharpCode.SharpZipLib.BZip2;

public class ScreenRec : MonoBehaviour
{
	public Camera _uiCamera;

	public string fileFullName { get; set; }

	public void CaptureScreen(string fileName)
	{
		fileFullName = Application.persistentDataPath + "/" + fileName;
		StartCoroutine("RenderToTexture");
	}

	private IEnumerator RenderToTexture()
	{
		yield return new WaitForEndOfFrame ();
		RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
		Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		_uiCamera.targetTexture = rt;
		_uiCamera.Render();
		RenderTexture.active = rt;
		screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, true);
		screenShot.Apply();
		{
			byte[] bytes = screenShot.EncodeToPNG();
			File.WriteAllBytes(fileFullName, bytes);
			RenderTexture.active = null;
			DestroyImmediate(screenShot);
			// Setting targetTexture back to null returns the camera to rendering on screen.
			_uiCamera.targetTexture = null;
			Destroy(rt);
			yield return 0;
		}
        StopCoroutine("RenderToTexture");
	}
}
