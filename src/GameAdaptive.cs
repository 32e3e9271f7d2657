/*
 * Scales transforms by the ratio between the real screen and a design resolution. ScreenAdaptive
 * sets the orthographic camera and stores two factors in static fields, which ToScreenLocal and
 * ToDBUILocal reuse. While either factor is 0, as before ScreenAdaptive runs or after it returns
 * early on an exact match, ToScreenLocal sets the scale to one and ToDBUILocal leaves it
 * unchanged.
 */
using UnityEngine;

public static class GameAdaptive
{

    private static float widthScale = 0, heightScale;

    public static void ScreenAdaptive(this Transform s, float Width, float Height)
    {

        float screen_width = Screen.width;
        float screen_height = Screen.height;

        if (screen_width == Width && screen_height == Height)
        {
            return;
        }
        //资源单位应为1个屏幕（高度为100）
        float orth = screen_height / 2 / 100; 
        Camera.main.orthographicSize = orth;
        widthScale = 1 / Width * screen_width;
        heightScale = 1 / Height * screen_height;
        s.localScale = new Vector3(widthScale, heightScale, 1);

    }

    public static void ToScreenLocal(this Transform t)
    {
        if (widthScale == 0 || heightScale == 0)
        {
            t.localScale = Vector3.one;
        }
        else
        {
            t.localScale = new Vector3(widthScale, heightScale, heightScale);
        }
    }

    public static void ToDBUILocal(this Transform t, Vector3 localScale)
    {
        if (widthScale == 0 || heightScale == 0)
        {
            return;
        }
        else
        {
            t.localScale = new Vector3(widthScale * localScale.x, heightScale * localScale.y, heightScale * localScale.z);
        }
    }
}
