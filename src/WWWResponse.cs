/*
 * Result object handed to download callbacks, carrying progress, a completion flag, error text and
 * the raw WWW request. getData converts the raw payload into the requested type.
 */
using System;
using UnityEngine;

public class WWWResponse
{
    public WWWResponse()
    {
        isDone = false;
    }

    public WWWResponse(float f)
    {
        progress = f;
        isDone = false;
    }

    /// <summary>
    /// Each constructor leaves isDone false; only the property setter can mark a response finished.
    /// </summary>
    public WWWResponse(string errStr)
    {
        ErrorText = errStr;
        isDone = false;
    }

    public string ErrorText { get; set; }
    public WWW Raw { get; set; }
    public float progress { get; set; }
    public bool isDone { get; set; }

    public T getData<T>()
    {
        T reobj = default(T);
        Type type = typeof(T);
        // Types are matched by simple Name only; any T other than the four listed returns default,
        // which is null for reference types.
        if (type.Name == typeof(string).Name)
        {
            reobj = (T)Convert.ChangeType(Raw.text, typeof(T));//text convert
        }
        else if (type.Name == typeof(byte[]).Name)
        {
            reobj = (T)Convert.ChangeType(Raw.bytes, typeof(T));//byte convert
        }

        else if (type.Name == typeof(AudioClip).Name)
        {
            reobj = (T)Convert.ChangeType(Raw.GetAudioClip(false, true), typeof(T));//audioclip convert
        }
        else if (type.Name == typeof(Texture2D).Name)
        {
            reobj = (T)Convert.ChangeType(Raw.texture, typeof(T));//texture convert
        }

        return reobj;//强行转换   

    }
}
