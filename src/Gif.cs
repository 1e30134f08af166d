/*
 * Cycles a RawImage through frames, showing frame floor(Time.time × fps) modulo the count; for
 * example, 2.5 s at 3 fps with 4 frames gives 7 % 4 = 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gif : MonoBehaviour
{
    public Texture2D[] frames;
    public int fps = 3;

    void Update()
    {
        // An empty frames array makes this modulo divide by zero and throw.
        int index = (int)(Time.time * fps) % frames.Length;
        GetComponent<RawImage>().texture = frames[index];
    }
}
