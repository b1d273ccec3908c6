using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class FBHelper
{
    public static string graphUrl = "https://graph.facebook.com/v3.1/";

    public static void GetFBProfiePicWithID(string facebookId, Action<Texture2D> callback)
    {
        var imgUrl = graphUrl + facebookId + "/picture?width=200&height=200";

        Coroutiner.StartCoroutine(LoadImgEnumerator(imgUrl, callback));
    }

    static IEnumerator LoadImgEnumerator(string imgURL, Action<Texture2D> callback)
    {
        WWW www = new WWW(imgURL);
        yield return www;

        // On a download error the callback gets no picture (null), so callers waiting on it go on.
        callback.Invoke(www.error != null ? null : www.texture);
        www.Dispose();
    }
}
