/*
 * Downloads the image at url into this object's UITexture when StartDownload is called, optionally
 * makes it pixel-perfect, then sets the widget to width by height; the texture is kept in mTex so
 * OnDestroy can release it.
 */
using UnityEngine;
using System.Collections;

public class Download2DSprite : MonoBehaviour {
    public string url = string.Empty;

    public int width = 75;
    public int height = 75;

    public bool pixelPerfect = true;
    private Texture2D mTex;

    UITexture ut;
    // Use this for initialization
    void Start () {

        ut = GetComponent<UITexture>();
    }

    void OnDestroy()
    {
        
        if (mTex != null) Destroy(mTex);
    }

    public void StartDownload()
    {
        StartCoroutine("DownloadSprite"); //시작 코루틴 시작
    }

    public IEnumerator DownloadSprite()
    {
        WWW www = new WWW(url);
        yield return www;
        mTex = www.texture;
        if (mTex != null)
        {
            ut.mainTexture = mTex;
            if(pixelPerfect) ut.MakePixelPerfect();        
        }
        // These sizes are set whether or not a texture arrived, and after MakePixelPerfect, so
        // they override any size MakePixelPerfect sets.
        ut.width = width;
        ut.height = height;

        www.Dispose();

        StopCoroutine("DownloadSprite");
    }

}
