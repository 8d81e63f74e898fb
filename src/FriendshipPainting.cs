/*
 * Fills a RawImage with a randomly chosen painting downloaded from the web. The first instance
 * fetches a space-separated URL list into static fields, and each instance's Update polls for it
 * and then starts one delayed download.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class FriendShipPainting : MonoBehaviour
{
    /// <summary>
    /// These are static, so the list is requested once per run; if that request fails, _loaded
    /// stays false and no instance ever loads a painting.
    /// </summary>
    private static bool _first = true;
    private static bool _loaded = false;
    private static string[] _urls;

    private bool _waiting = true;

    IEnumerator Start()
    {
        if (_first)
        {
            _first = false;

            using UnityWebRequest paintingsUrlsRequest = UnityWebRequest.Get("https://paintings-db.example/friendship-paintings.json");
            yield return paintingsUrlsRequest.SendWebRequest();

            if (paintingsUrlsRequest.isHttpError || paintingsUrlsRequest.isNetworkError)
                yield break;

            // Surrounding quotes are trimmed from the response, then it is split on single spaces
            // into URLs.
            _urls = paintingsUrlsRequest.downloadHandler.text.Trim('"').Split(' ');
            _loaded = true;
        }
    }

    void Update()
    {
        if(_waiting && _loaded)
        {
            _waiting = false;
            StartCoroutine(LoadPainting());
        }
    }

    IEnumerator LoadPainting()
    {
        // The integer Range excludes 7, so the wait is a whole 0 to 6 seconds, which staggers
        // downloads across instances.
        yield return new WaitForSeconds(Random.Range(0, 7));

        int random = Random.Range(0, _urls.Length);
        string url = _urls[random];

        using UnityWebRequest paintingRequest = UnityWebRequestTexture.GetTexture(url);
        yield return paintingRequest.SendWebRequest();

        if (paintingRequest.isHttpError || paintingRequest.isNetworkError)
            yield break;

        Texture2D myTexture = DownloadHandlerTexture.GetContent(paintingRequest);
        GetComponent<RawImage>().texture = myTexture;
    }
}
