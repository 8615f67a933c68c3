/*
 * Static holder for a secret string, a debug flag copied from whether the build is a debug build,
 * and a Post entry that takes a URL and a checksummed form.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

using DigIt;

public class RSPostServer
{
    public static string secret = "YOUR_SECRET_HERE";
    public static bool debug = Debug.isDebugBuild;

    public static void Post(string url, WWWFormWithChecksum form)
    {
        string[] temp = url.Split('/');
    }
}
