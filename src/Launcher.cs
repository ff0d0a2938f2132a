/*
 * A startup screen that picks an app id and short link by platform. The Windows editor and Android
 * share one pair, and the macOS editor and iOS share the other. It resets the progress label and
 * slider to zero, then asks AutoPatch for the latest app information.
 */
using UnityEngine;

public class Launcher : MonoBehaviour
{
    public UILabel valueLabel;
    public UISlider slider;

    //Test Use
    public string appid = "YOUR_FIR_TEST_APP_ID";
    public string apiToken = "YOUR_FIR_API_TOKEN";
    public string shortUrl = "http://fir.im/7n59";

    string url = "http://api.fir.im/apps/latest/";

    // Use this for initialization
    void Start()
    {
        // Any other platform keeps the inspector values.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.Android)
        {
            appid = "YOUR_FIR_TEST_APP_ID";
            shortUrl = "http://fir.im/7n59";
        }
        else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            appid = "YOUR_FIR_RELEASE_APP_ID";
            shortUrl = "http://fir.im/8hjx";
        }

        valueLabel.text = "更新 0%";
        slider.value = 0;

        GetAppInfo();
    }

    public void GetAppInfo()
    {      
        AppInfo appInfo = null;
        AutoPatch autoPatch = new AutoPatch ();
        // The request address is the base url, then appid, then api_token as a query parameter.
        // The result is written back into url itself.
        url = string.Format("{0}{1}?api_token={2}", url, appid, apiToken);
        // GetJsonResponse is called synchronously here, so Start waits for it to return.
        appInfo = autoPatch.GetJsonResponse(url);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
